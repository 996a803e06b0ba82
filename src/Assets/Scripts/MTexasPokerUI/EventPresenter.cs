/*
 * Holds event data for the UI: EventDetailItem carries one event's start and end times, banner,
 * text and a table of string rows, and EventPresenter is a lazily created singleton whose
 * EventsList starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MTexasPokerUI
{
    public class EventDetailItem
    {
        /// <summary>
        /// Starts with zero rows, not buyable and an empty table; tableRows is set separately and
        /// is not derived from tableList.Count.
        /// </summary>
        public EventDetailItem()
        {
            tableRows = 0;
            canbuy = false;
            tableList = new List<List<string>>();

        }
        
        public System.DateTime starttime { get; set; }
        public System.DateTime endtime { get; set; }
        public string bannerurl { get; set; }
        public string info { get; set; }
        /// <summary>
        /// Each inner list is one row of cells; this is a public field, not a property.
        /// </summary>
        public List<List<string>> tableList;
        public bool canbuy { get; set; }
        public int tableRows { get; set; }
    }


    public class EventPresenter
    {
        private static volatile EventPresenter instance;

        /// <summary>
        /// Private, so Instance is the only way to get an object; the list is created here so that
        /// it starts empty rather than null.
        /// </summary>
        private EventPresenter()
        {
            EventsList = new List<EventItem>();
        }

        private static object syncRoot = new object();
        public static EventPresenter Instance
        {
            get {
                // Double check locking.   
                if(instance == null) {
                    lock(syncRoot) {
                        if (instance == null)
                            instance = new EventPresenter();

                    }
                }
                return instance;  
            }
        }
        ~EventPresenter()
        {
            instance = null;
        }

       
        public List<EventItem> EventsList { get; set; }
    }
}
