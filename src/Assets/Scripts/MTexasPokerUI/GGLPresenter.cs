/*
 * A lazily created singleton holding an award list, a count of owned awards and a NextTime value
 * for the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace MTexasPokerUI
{
    public class GGLPresenter
    {
        private static volatile GGLPresenter instance;

        /// <summary>
        /// AwardsList starts empty, and NextTime and AwardOwnedCount start at zero.
        /// </summary>
        private GGLPresenter()
        {
            AwardsList = new List<AwardItem>();
        }

        private static object syncRoot = new object();
        public static GGLPresenter Instance
        {
            get {
                // Double check locking.   
                if(instance == null) {
                    lock(syncRoot) {
                        if (instance == null)
                            instance = new GGLPresenter();
                    }
                }
                return instance;  
            }
        }
        ~GGLPresenter()
        {
            instance = null;
        }

        /// <summary>
        /// A public field with no unit defined here; it stays 0 until assigned.
        /// </summary>
        public double NextTime;
        public List<AwardItem> AwardsList { get; set; }
        public int AwardOwnedCount { get; set; }
    }
}
