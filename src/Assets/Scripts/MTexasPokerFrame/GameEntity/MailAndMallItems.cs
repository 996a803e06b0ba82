/*
 * Defines plain data holders for mail, mall and owned items. Mails pairs a page number and total
 * count with a list of entries, and Mail holds a single message. MallProperties holds a count, a
 * money total and a list of items, and MallProperty describes one mall item. MtPayItem describes a
 * purchasable item, and MyProperties groups the player's stones, properties and a DiamondProperty.
 * StoneProperty and MyProperty describe single owned items. Apart from MtPayItem's default item
 * type and MyProperties' constructor and count helpers, these classes are auto-properties with no
 * logic. The lists are untyped ArrayLists, so their element types depend on whatever code fills
 * them.
 */
using System;
using System.Collections;

namespace MTexasPokerFrame {
	public class Mails {
		public Mails() {
		}

		public int TotalCount {
			set;
			get;
		}

		public int PageNo {
			set;
			get;
		}

		/// <summary>
		/// Untyped and null until set, because the Mails constructor creates no list.
		/// </summary>
		public ArrayList MailList {
			set;
			get;
		}
	}

	public class Mail {
		public Mail() {
		}
		public string Date {
			set;
			get;
		}

		public string Title {
			set;
			get;
		}

		public int Mid {
			set;
			get;
		}

		public int Status {
			set;
			get;
		}

		public string Content {
			get;
			set;
		}

		public int TypeId {
			get;
			set;
		}

		public ulong SenderId{
			get;
			set;
		}
	}
	
	public class MallProperties {
		public MallProperties() {
		}
		
		public int TotalCount {
			get;
			set;
		}
		
		public long TotalMoney {
			get;
			set;
		}
		
		/// <summary>
		/// Null until set, unlike MyProperties, whose constructor creates its lists.
		/// </summary>
		public ArrayList Properties {
			set;
			get;
		}
	}
	
	public class MallProperty {
		public MallProperty() {
		}
		
		public long GoodsId {
			get;
			set;
		}
		
		public int GoodsType {
			get;
			set;
		}
		
		public string  Name {
			get;
			set;
		}
		
		public string Description {
			get;
			set;
		}
		
		public int GemStoneType {
			get;
			set;
		}
		
		public long GemStonePrice {
			get;
			set;
		}
		
		public string ImageUrl {
			get;
			set;
		}
		
		public int Amount {
			get;
			set;
		}
		
		public int PropertyTypeId {
			get;
			set;
		}
		
		public int PropertyType
		{
			get;
			set;
		}
	}

    public class MtPayItem
    {
        public MtPayItem()
        {
            // Every new item starts with ItemType 1 rather than the int default of 0.
            this.ItemType = 1;
        }

        public int ItemType { get; set; }

        public int RateId { get; set; }

        public string ProductId { get; set; }

        public float Price { get; set; }

        public int Points { get; set; }

        public string AddTime { get; set; }

        public string Gift { get; set; }

        public string PriceName { get; set; }

        public int Type { get; set; }
    }

	public class MyProperties {
		/// <summary>
		/// Both lists and Diamond are created up front, so a new object reports zero counts and a
		/// non-null Diamond. The public setters can still replace any of them with null.
		/// </summary>
		public MyProperties() {
			Properties = new ArrayList();
			Stones = new ArrayList();
			Diamond = new DiamondProperty();
		}
		
		/// <summary>
		/// Returns 0 instead of throwing when Stones has been set to null.
		/// </summary>
		public int StonesCount() {
			if (Stones != null) return Stones.Count;
			return 0;
		}
		
		/// <summary>
		/// Same null guard as StonesCount, applied to Properties.
		/// </summary>
		public int PropertiesCount() {
			if (Properties != null) return Properties.Count;
			return 0;
		}
		
		/// <summary>
		/// Set on its own and not derived from the lists, so it can differ from StonesCount() plus
		/// PropertiesCount().
		/// </summary>
		public int TotalCount {
			get;
			set;
		}
		
		public ArrayList Stones {
			get;
			set;
		}
		
		public ArrayList Properties {
			set;
			get;
		}
		
		public DiamondProperty Diamond
		{
			set;
			get;
		}
	}
	
	public class DiamondProperty
	{
		public DiamondProperty()
		{
		}
		
		public string Name
		{
			set;
			get;
		}
		
		public long Count
		{
			set;
			get;
		}
		
		public string ImageUrl
		{
			set;
			get;
		}
	}

	public class StoneProperty {
		public StoneProperty() {
		}
		
		public int Id {
			get;
			set;
		}
		
		public string Name {
			get;
			set;
		}
		
		public long Count {
			get;
			set;
		}
		
		public string ImageUrl {
			get;
			set;
		}
	}
	
	public class MyProperty {
		public MyProperty() {
		}
		
		public long PropertyId {
			get;
			set;
		}
		
		public string PropertyName {
			get;
			set;
		}
		
		public long PropertyCount {
			get;
			set;
		}

		public bool CanSend {
			get;
			set;
		}

		public long Price {
			get;
			set;
		}

		public int Type {
			get;
			set;
		}
		
		public string ImageUrl {
			get;
			set;
		}
	}
}
