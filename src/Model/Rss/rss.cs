/*
 * Data contracts for reading an RSS-style feed with DataContractSerializer: an rss root holding
 * one channel, whose items collection holds item entries, all in the empty namespace.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Common.Model.Rss
{
	#region Class definitions

		[DataContract( Name = "rss", Namespace = "" )]
	public class rss
	{
		[DataMember( Name = "channel" )]
		public Channel channel { get; set; }
	}

    [DataContract( Name = "channel", Namespace = "" )]
    public class Channel
	{
		/// <summary>
		/// Order fixes the element sequence, so DataContractSerializer expects title, then
		/// generator, then items.
		/// </summary>
		[DataMember( Name = "title", Order = 0 )]
		public string title { get; set; }

        [DataMember(Name = "generator", Order = 1)]
        public string generator { get; set; }

		[DataMember( Name = "items", Order = 2)]
		public ObservableCollection<Item> items { get; set; }
	}

    [DataContract(Name = "item", Namespace = "" )]
    public class Item
	{

		[DataMember(Name = "title", Order = 0)]
		public string title { get; set; }

        [DataMember(Name = "link", Order = 1)]
        public string link { get; set; }

		[DataMember( Name = "description", Order = 2)]
		public string description { get; set; }

        /// <summary>
        /// Kept as raw text; no date parsing is applied.
        /// </summary>
        [DataMember(Name = "pubDate", Order = 3)]
        public string pubDate { get; set; }

	}
    #endregion
}
