/*
 * Groups AppointmentSlot items under a text key. Count is a separate value, not derived from
 * Items, and Items starts null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DORVIBEX.APP.PRIVOTIA.Models
{
    public class GroupedAppointmentSlots
    {
        public GroupedAppointmentSlots()
        {
            Key = string.Empty;
            Count = 0;
        }

        public string Key { get; set; }

        public int Count { get; set; }

        public IEnumerable<AppointmentSlot> Items { get; set; }
    }
}
