/*
 * A lazily created singleton that stores a list of product ids and a dictionary of products keyed
 * by string, for other code to fill and read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace MTexasPokerUI
{

    public class IAPPresenter
    {
        private static volatile IAPPresenter instance;
        /// <summary>
        /// Creates nothing, so ProductIds and ProductsDict are null until assigned.
        /// </summary>
        private IAPPresenter()
        {
        }

        private static object syncRoot = new object();
        public static IAPPresenter Instance
        {
            get
            { 
                // Double check locking.   
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new IAPPresenter();
                    }
                }
                return instance;  
            }
        }
        ~IAPPresenter()
        {
            instance = null;
        }
    
        void Start()
        {
        }
    
        void Update()
        {
        }

        public ArrayList ProductIds { get; set; }
        /// <summary>
        /// Setting it replaces the whole dictionary; readers must handle null before it is first
        /// assigned.
        /// </summary>
        public Dictionary<string, Product> ProductsDict { get; set; }
    }
}
