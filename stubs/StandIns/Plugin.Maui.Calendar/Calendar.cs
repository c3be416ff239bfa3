// Stand-in for Plugin.Maui.Calendar's models: the calendar's events are a collection of each day's items.
using System.Collections;

namespace Plugin.Maui.Calendar.Models
{
    public class EventCollection : Dictionary<DateTime, ICollection> { }
}

namespace Plugin.Maui.Calendar.Enums
{
    public enum WeekLayout { Week, TwoWeek, Month }
}
