/*
 * Collects the game events a simulation raises into a first-in, first-out queue for later polling.
 * The constructor subscribes to every event on the simulation's messenger. AddEvent keeps only
 * game events, as clones. PopEvent hands them out in order, and Dispose unsubscribes and empties
 * the queue.
 */
using System.Collections.Generic;
using Framework.Common;
using Framework.GameCore.Data;
using Framework.GameCore.Data.Events;

namespace Framework.GameCore
{
    /// <summary>
    /// Служит для сбора игровых событий, сгенерированных GameSimulation
    /// </summary>
    public class GameEventListener
    {
        private Queue<GameEventBase> _eventList = new Queue<GameEventBase>();

        private IGameSimulation _simulation;

        public GameEventListener(IGameSimulation simulation)
        {
            _simulation = simulation;
            _simulation.eventMessenger.AddAnyEventListener(AddEvent);
        }

		/// <summary>
		/// True while the queue holds at least one event; AddEvent, PopEvent and Dispose keep it in
		/// step.
		/// </summary>
		public bool haveEvents { get; private set; }

		public void Dispose()
        {
            _eventList.Clear();
			haveEvents = false;
            _simulation.eventMessenger.RemoveAnyEventListener(AddEvent);
            _simulation = null;
        }

		/// <summary>
		/// Возвращает первое событие из очереди, если оно есть, иначе возвращает null
		/// </summary>
		public GameEventBase PopEvent()
        {
			if (!haveEvents)
				return null;

			var res = _eventList.Dequeue();
			haveEvents = _eventList.Count > 0;
			return res;
        }

        public void AddEvent(IEvent @event)
        {
            var gameEvent = @event as GameEventBase;
            if (gameEvent == null)
				return;

            // Queues a copy, so later changes to the raised event leave the queued one intact.
            _eventList.Enqueue((GameEventBase) gameEvent.MakeClone());
	        haveEvents = true;
        }
    }
}
