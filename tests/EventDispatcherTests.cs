/*
 * Checks that an event dispatched from a worker thread is held until OnTick runs on the test
 * thread, reaches only the listener of its own key, and no longer arrives once that listener is
 * unregistered.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace Tests
{
    // The HTTP jobs hand their results to the scenes through EventDispatcher.
    public class EventDispatcherTests
    {
        [Fact]
        public void EventsFromAnotherThreadReachListenersAtOnTickUntilUnregistered()
        {
            List<string> got = new List<string>();
            int mainThread = Thread.CurrentThread.ManagedThreadId;
            int listenerThread = 0;
            System.Action<EventBase> listener = e => { got.Add((string)e.eventValue); listenerThread = Thread.CurrentThread.ManagedThreadId; };
            EventDispatcher.Instance().RegistEventListener("test_event", listener);

            Thread worker = new Thread(() => EventDispatcher.Instance().DispatchEvent("test_event", "first"));
            worker.Start();
            worker.Join();
            // An event under a different key must not reach this listener, and nothing is
            // delivered before OnTick, so the list must still be empty here.
            EventDispatcher.Instance().DispatchEvent("other_event", "not mine");
            Assert.Empty(got);
            EventDispatcher.Instance().OnTick();
            Assert.Equal(new[] { "first" }, got);
            Assert.Equal(mainThread, listenerThread);

            // After unregistering, a dispatched and ticked event must leave the list at its single
            // earlier entry.
            EventDispatcher.Instance().UnregistEventListener("test_event", listener);
            EventDispatcher.Instance().DispatchEvent("test_event", "second");
            EventDispatcher.Instance().OnTick();
            Assert.Equal(new[] { "first" }, got);
        }
    }
}
