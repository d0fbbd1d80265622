/*
 * Implements the manual-task event interface by keeping one handler per event name in a
 * dictionary. The host resumes a workflow instance by calling RaiseEvent with an event name and
 * that instance's id.
 */
using System;
using System.Collections.Generic;
using System.Workflow.Activities;

namespace Agile.OA.Workflow
{
    [Serializable()]
    public class ManualService : IManualService
    {
        #region IManualService 成员
        /// <summary>
        /// Keyed by event name, and each key holds at most one delegate because add assigns instead
        /// of combining.
        /// </summary>
        IDictionary<String, EventHandler<ExternalDataEventArgs>> eventHandlers
            = new Dictionary<String, EventHandler<ExternalDataEventArgs>>();
        public event EventHandler<ExternalDataEventArgs> Waiting1
        {
            add
            {
                // Assignment replaces any handler already stored, so a later subscriber displaces
                // an earlier one rather than both running.
                eventHandlers["Waiting1"] = value;
            }
            remove
            {
                // Removes the entry by key whatever delegate is passed, so any remove clears the
                // stored handler.
                eventHandlers.Remove("Waiting1");
            }
        }
        public event EventHandler<ExternalDataEventArgs> Waiting2
        {
            add
            {
                eventHandlers["Waiting2"] = value;
            }
            remove
            {
                eventHandlers.Remove("Waiting2");
            }
        }
        public event EventHandler<ExternalDataEventArgs> Waiting3
        {
            add
            {
                eventHandlers["Waiting3"] = value;
            }
            remove
            {
                eventHandlers.Remove("Waiting3");
            }
        }
        public event EventHandler<ExternalDataEventArgs> Waiting4
        {
            add
            {
                eventHandlers["Waiting4"] = value;
            }
            remove
            {
                eventHandlers.Remove("Waiting4");
            }
        }
        public event EventHandler<ExternalDataEventArgs> Waiting5
        {
            add
            {
                eventHandlers["Waiting5"] = value;
            }
            remove
            {
                eventHandlers.Remove("Waiting5");
            }
        }
        public event EventHandler<ExternalDataEventArgs> Waiting6
        {
            add
            {
                eventHandlers["Waiting6"] = value;
            }
            remove
            {
                eventHandlers.Remove("Waiting6");
            }
        }

        /// <summary>
        /// Unknown names and null handlers are ignored; for example, RaiseEvent("Waiting3", id)
        /// with nothing subscribed to Waiting3 does nothing. Otherwise the handler runs on the
        /// calling thread with this service as sender.
        /// </summary>
        public void RaiseEvent(String name, Guid instanceId)
        {
            if (eventHandlers.ContainsKey(name))
            {
                EventHandler<ExternalDataEventArgs> handler = eventHandlers[name];
                if (handler != null)
                {
                    // The instance id in the event args tells the runtime which workflow instance
                    // receives the event.
                    handler(this, new ExternalDataEventArgs(instanceId));
                }
            }
        } 
        #endregion
    }
}
