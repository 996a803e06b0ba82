/*
 * Keeps the player's friend list, a stored friend count and the currently selected friend in one
 * lazily created singleton, with lookup of a friend by user id.
 */
using UnityEngine;
using System.Collections;
using System;
using MTexasPokerFrame;

namespace MTexasPokerUI
{
    //我的朋友
    public class FriendsPresenter
    {

        private static volatile FriendsPresenter instance;
        /// <summary>
        /// Elements are read as Player, so storing anything else here makes getPlayerByUserId throw
        /// InvalidCastException.
        /// </summary>
        private ArrayList friends = new ArrayList();
        /// <summary>
        /// A stored value that is not kept in step with friends.Count.
        /// </summary>
        private int friendsCount;
        /// <summary>
        /// Set and read through the two methods below; it is null until set.
        /// </summary>
        private Player currentSelectedFriend;
        
        private FriendsPresenter()
        {
        }
        private static object syncRoot = new object();
        public static FriendsPresenter Instance
        {
            get {
                // Double check locking.   
                if(instance == null) {
                    lock(syncRoot) {
                        if (instance == null)
                            instance = new FriendsPresenter();
                    }
                }
                return instance;  
            }
        }
        ~FriendsPresenter()
        {
            instance = null;
        }

        void Start()
        {
        }
    
        void Update()
        {
        }
    
        public void FliterFriend()
        {
            
           
        }

        public void setCurrentSelectedFriend(Player p)
        {
            currentSelectedFriend = p;

        }

        public Player getCurrentSelectedFriend()
        {
            return currentSelectedFriend;

        }

        /// <summary>
        /// A linear scan that returns the first friend whose user id matches, or null for an empty
        /// list or no match; a null Friends list throws at the Count check.
        /// </summary>
        public Player getPlayerByUserId(UInt64 userid)
        {
            Player p = null;
            
            if (friends.Count <= 0)
            {
                return p;
            }
            
            foreach(Player item in friends)
            {
                
                if (item.getUserId() == userid)
                {
                    p = item;
                    break;
                }
            }
            
            return p;
        }
        
        
        public ArrayList Friends
        {
            get { return friends; }
            // Replaces the whole list; FriendsCount is not updated along with it.
            set { friends = value; }
        }
        
        public int FriendsCount
        {
            get { return friendsCount; }
            set { friendsCount = value; }
        }


    }
}
