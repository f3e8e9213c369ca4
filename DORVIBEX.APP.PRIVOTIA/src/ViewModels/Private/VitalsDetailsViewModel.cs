/*
 * Builds Vital items from a visit's vitals, stamps each with the appointment date, and groups them
 * by that date into VitalsGrouped for display.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.ViewModels;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Interfaces;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class VitalsDetailsViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        public ObservableCollection<Vital> Vitals { get; set; }
        public ObservableCollection<Grouping<DateTime?, Vital>> VitalsGrouped { get; set; }

        public VitalsDetailsViewModel(Page page, DateTime? appointmentDate, IEnumerable<VisitVital> visitvitals) : base(page)
        {
            Title = "Vitals";

            this.dataStore = DependencyService.Get<IDataStore>();
            Vitals = new ObservableCollection<Vital>();
            VitalsGrouped = new ObservableCollection<Grouping<DateTime?, Vital>>();

            foreach (var vital in visitvitals)
            {
                // All items share appointmentDate as DateTaken, so Sort produces one group, or
                // none when visitvitals is empty; a null visitvitals throws here.
                Vitals.Add(new Vital { DateTaken = appointmentDate, Name = vital.name, Value = vital.value });
            }
            
            Sort();
            IsNotBusy = true;
        }

        public void Sort()
        {
            VitalsGrouped.Clear();
            // Sort is public and rebuilds the groups from the current Vitals; within each group,
            // items follow Group ascending because grouping keeps the ordered sequence.
            var sorted = from vital in Vitals
                         orderby vital.Group ascending, vital.DateTaken ascending
                         group vital by vital.DateTaken into vitalsGroup
                         select new Grouping<DateTime?, Vital>(vitalsGroup.Key, vitalsGroup);

            foreach (var sort in sorted)
            {
                VitalsGrouped.Add(sort);
            }
        }
    }
}
