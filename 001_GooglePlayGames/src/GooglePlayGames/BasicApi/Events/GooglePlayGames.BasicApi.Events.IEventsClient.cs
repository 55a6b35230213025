using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    // Summary:
    //     Client interface for Google Play Games Events feature.
    public interface IEventsClient
    {
        // Summary:
        //     Loads all of the events this player has.
        //
        // Parameters:
        //   source:
        //     Where to get the data from.
        //
        //   callback:
        //     Method invoked when data is available.
        void FetchAllEvents(DataSource source, Action<ResponseStatus, List<IEvent>> callback);
        //
        // Summary:
        //     Fetch information about any matching events for this game and player.
        //
        // Parameters:
        //   eventId:
        //     Specific event id to fetch.
        //
        //   callback:
        //     Method invoked when data is available.
        void FetchEvent(DataSource source, string eventId, Action<ResponseStatus, IEvent> callback);
        //
        // Summary:
        //     Increments the event by the specified value.
        //
        // Parameters:
        //   eventId:
        //     Event to increment.
        //
        //   stepsToIncrement:
        //     Number of steps to increment by. Must be positive.
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}
