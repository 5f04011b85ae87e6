/*
 * Checks that EventMessenger copes with its own listeners changing it mid-raise. A listener
 * removed during a raise is skipped at once, and one added during a raise waits for the next
 * raise. Any-event listeners run after the typed ones. Dispose stops the rest of the raise and
 * every later raise.
 */
using System.Collections.Generic;
using Framework.Common;
using Framework.GameCore.Data.Events;
using Xunit;

namespace Hop.Tests
{
    public class EventMessengerTests
    {
        [Fact]
        public void ARaiseSurvivesListenersThatRemoveAddOrDisposeWhileItRuns()
        {
            var messenger = new EventMessenger();
            var calls = new List<string>();
            const int type = 7;
            System.Action<IEvent> removed = e => calls.Add("removed");
            System.Action<IEvent> added = e => calls.Add("added");
            System.Action<IEvent> afterDispose = e => calls.Add("after dispose");

            messenger.AddListener(type, e =>
            {
                calls.Add("remover");
                messenger.RemoveListener(type, removed);
                messenger.AddListener(type, added);
            });
            messenger.AddListener(type, removed);
            messenger.AddAnyEventListener(e => calls.Add("any"));

            messenger.Raise(new PlayerTurnStartedGameEvent { eventType = type });
            // The removed listener is skipped even though it was registered when this raise began,
            // and added does not run yet.
            Assert.Equal(new[] { "remover", "any" }, calls);

            calls.Clear();
            messenger.AddListener(type, e =>
            {
                calls.Add("disposer");
                messenger.Dispose();
            });
            messenger.AddListener(type, afterDispose);

            messenger.Raise(new PlayerTurnStartedGameEvent { eventType = type });

            // Neither afterDispose nor the any-event listener runs once the disposer has called
            // Dispose.
            Assert.Equal(new[] { "remover", "added", "disposer" }, calls);
            Assert.True(messenger.isDisposed);
            messenger.Raise(new PlayerTurnStartedGameEvent { eventType = type });
            // A raise after Dispose calls nothing, so the count stays at the three calls above.
            Assert.Equal(3, calls.Count);
        }
    }
}
