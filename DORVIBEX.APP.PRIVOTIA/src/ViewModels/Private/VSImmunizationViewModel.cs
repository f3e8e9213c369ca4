/*
 * Turns a visit's immunizations into Immunization items stamped with the appointment date and
 * groups them by that date for a grouped list. The constructor copies the data, then Sort rebuilds
 * ImmunizationsGrouped from Immunizations.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections.Generic;
using Xamarin.Forms;
using DORVIBEX.APP.PRIVOTIA.Models;
using DORVIBEX.APP.PRIVOTIA.Views.Private;
using DORVIBEX.APP.PRIVOTIA.Interfaces;
using Plugin.Connectivity;
using DORVIBEX.APP.PRIVOTIA.Helpers;
using Humanizer;

namespace DORVIBEX.APP.PRIVOTIA.ViewModels.Private
{
    public class VSImmunizationViewModel : BaseViewModel
    {
        readonly IDataStore dataStore;
        public ObservableCollection<Immunization> Immunizations { get; set; }
        public ObservableCollection<Grouping<DateTime?, Immunization>> ImmunizationsGrouped { get; set; }
        DateTime visitCloseDate;
        public DateTime VisitCloseDate
        {
            get => visitCloseDate;
            set => SetProperty(ref visitCloseDate, value);
        }
        string visitCloseDatetxt;
        public string VisitCloseDateTxt
        {
            get => visitCloseDatetxt;
            set => SetProperty(ref visitCloseDatetxt, value);
        }

        public VSImmunizationViewModel(Page page, DateTime? appointmentDate, IEnumerable<VisitImmunization> visitimmunizations) : base(page)
        {
            Title = "Immunizations";
            // Today's date in the current culture's default format, with its midnight time part
            // included; it is not taken from the appointment.
            VisitCloseDateTxt = DateTime.Today.ToString();



            this.dataStore = DependencyService.Get<IDataStore>();
            Immunizations = new ObservableCollection<Immunization>();
            ImmunizationsGrouped = new ObservableCollection<Grouping<DateTime?, Immunization>>();

            // visitimmunizations must be non-null; an empty sequence gives no items and no groups.
            foreach (var immunization in visitimmunizations)
            {
                // Every item gets the same DateRecorded, so Sort yields a single group here.
                Immunizations.Add(new Immunization { DateRecorded = appointmentDate, DateAdministered = immunization.datePerformed, Name = immunization.name, Status = immunization.status });
            }

            Sort();
            IsNotBusy = true;
        }

        void Sort()
        {
            ImmunizationsGrouped.Clear();
            // Ordering comes before grouping, and grouping keeps that order, so items within a
            // group run by Category ascending and groups appear in order of their first item.
            var sorted = from immunization in Immunizations
                         orderby immunization.Category ascending, immunization.DateRecorded ascending
                         group immunization by immunization.DateRecorded into immunizationGroup
                         select new Grouping<DateTime?, Immunization>(immunizationGroup.Key, immunizationGroup);

            foreach (var sort in sorted)
            {
                ImmunizationsGrouped.Add(sort);
            }
        }
    }
}
