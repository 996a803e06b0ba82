/*
 * Describes one portrait choice: four image URLs, hand picture data, sounds, name, ownership and
 * gold price. Once hasLocalPicUrl is true, each URL setter ignores new values, so URLs must be set
 * before the flag to take effect. isReady is true when the pictures are local or all four URLs are
 * non-empty.
 */
using System;


namespace MTexasPokerUI
{

	/// <summary>
	/// Portrait item.
	/// </summary>
	public class PortraitItem
	{	

		public PortraitItem ()
		{ 
		
		}

		public Int32 Itemid{ get; set; }

		private String _frontFaceUrl;
		private String _leftsmalleUrl;
		private String _leftbigUrl;
		private String _largeUrl;
		
		
		/// <summary>
		/// localUrl is the field's current value and appears only in the log text.
		/// </summary>
		private Boolean useRemoteUrl (String remoteUrl,String localUrl)
		{
			if (this.hasLocalPicUrl) {
				UnityEngine.Debug.Log(remoteUrl + " will not be downloaded for it's loaded from local" +localUrl);
				return false;
			}
			
			return true;
		}
		
		public String frontFaceUrl
		{
			get
			{
				return this._frontFaceUrl;
			}
			set
			{
				if (useRemoteUrl(value,this._frontFaceUrl))
				{
					this._frontFaceUrl = value;
				}
			}
		}


		
		public String leftsmalleUrl
		{
			get
			{
				return this._leftsmalleUrl;
			}
			set{
				if(useRemoteUrl(value,this._leftsmalleUrl))
				{
					this._leftsmalleUrl =	value;
				}
			}
		}
		
		public string leftbigUrl
		{
			get
			{
				return this._leftbigUrl;
			}
			set{
				if(useRemoteUrl(value,this._leftbigUrl))
				{
					this._leftbigUrl = value;
				}
			}
		}
		public string largeUrl
		{
			get
			{
				return this._largeUrl;
			}
			set{
				if(useRemoteUrl(value,this._largeUrl))
				{
					this._largeUrl =	value;
				}
			}
		}
		
		public Boolean hasLocalPicUrl{ get; set; }

		public Boolean isReady ()
		{
			// With hasLocalPicUrl false and only three URLs set, this returns false.
			return hasLocalPicUrl || (!String.IsNullOrEmpty(_frontFaceUrl) && !String.IsNullOrEmpty(_leftsmalleUrl) && !String.IsNullOrEmpty(_leftbigUrl) && !String.IsNullOrEmpty(_largeUrl));
		}
		


		public Int32 handid{ get; set; }

		public string handPic{ get; set; }

		public System.Collections.ArrayList sounds{get;set;}

		public string name{ get; set; }

	    public bool owned{ get; set;}

        public int goldprice { get; set;}
	}
	
}
