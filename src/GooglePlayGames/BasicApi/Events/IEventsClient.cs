using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Determines an event's visibility (i.e. does it show up in the UI or not)
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// When an event is "hidden" it is not shown to the user in any way.
        /// </summary>
        Hidden = 001,

        /// <summary>
        /// An event must be "revealed" in order to show up in the UI.
        /// </summary>
        Revealed = 002
    }

    /// <summary>
    /// A client for loading and updating events.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Loads all of the events.
        /// </summary>
        /// <param name="callback">Callback for when they are loaded.</param>
        /// <param name="source">Data source to load the events from.</param>
        void FetchAllEvents(DataSource source, System.Action<ResponseStatus,List<IEvent>> callback);

        /// <summary>
        /// Loads the event with the specified id.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback for when it is loaded.</param>
        /// <param name="source">Source for where to load the event from.</param>
        void FetchEvent(DataSource source, string eventId, System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event with the specified id by the indicated number of steps.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement">Steps to increment.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
