/*
 * Stores a figure's items as ItemData entries in a protocol-buffer message with NextItemId (field
 * 1), MaxItemCount (field 2) and Items (field 3). addItem creates a new entry only when no entry
 * has that template id and gives it the next id from NextItemId. Adds and consumes change counts
 * through ItemData, raise the add or consume event on success, and replace Dirty. Lookups are
 * linear scans by template id or by item id, and GetDisplayDesc fills placeholders in item
 * descriptions from the box's counts and the templates.
 */
namespace Game {
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public sealed class ItemBox : Google.ProtocolBuffers.Message, IReadOnlyItemBox
	{
		/// <summary>
		/// Template id 0 marks "no item"; InitByCreate adds one entry of it so that NoneItem can
		/// resolve.
		/// </summary>
		public const int NONE_ITEM_TEMPLATE_ID = 0;

    /// <summary>
    /// Replaced with DirtyFlag.ApplyDirty() after each successful change made through this class's
    /// add, consume, seal and max-count methods; it is not serialized.
    /// </summary>
    public DirtyFlag Dirty;

		/// <summary>
		/// The last id handed out. addItem pre-increments it, so the first item gets id 1.
		/// </summary>
		public int NextItemId = 0;
		public int MaxItemCount = 0;
		public List<ItemData> Items = new List<ItemData>();

		static readonly ItemBox defaultInstance = new ItemBox();

		public ItemBox() {
		}

		public static ItemBox CreateInstance() {
			var instance = new ItemBox();
			instance.Finish();
			return instance;
		}

		public static ItemBox CreateEmpty() {
			return new ItemBox();
		}

		public static ItemBox DefaultInstance => defaultInstance;

		public override void Init() {
		}

		public override void Finish() {
		}

		public static ItemBox ParseFrom(byte[] data) {
			var instance = CreateInstance();
			instance.MergeFrom(data);
			return instance;
		}

		public static ItemBox ParseFrom(System.IO.Stream input) {
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}

		public static ItemBox ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
			var instance = CreateInstance();
			instance.MergeFrom(input);
			return instance;
		}

		/// <summary>
		/// Tags 8 and 16 are fields 1 and 2 as varints, and 26 is field 3 as length-delimited
		/// messages. ReadMessageArray appends, so merging into a box that already has items adds to
		/// them.
		/// </summary>
		public override void MergeFrom(Google.ProtocolBuffers.CodedInputStream input) {
			uint tag = 0;
			while (input.ReadTag(ref tag)) {
				switch (tag) {
					case 0:
						throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag();
					default:
						if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag(tag)) {
							return;
						}
						input.SkipField();
						break;
					case 8:
						input.ReadInt32(ref NextItemId);
						break;
					case 16:
						input.ReadInt32(ref MaxItemCount);
						break;
					case 26:
						if (Items == null) {
							Items = new List<ItemData>();
						}
						input.ReadMessageArray<ItemData>(tag, Items, ItemData.CreateInstance);
						break;
				}
			}
		}

		public override void WriteTo(Google.ProtocolBuffers.CodedOutputStream output) {
			// Zero values are not written and read back as the field defaults of 0.
			if (NextItemId != 0) {
				output.WriteInt32(1, NextItemId);
			}
			if (MaxItemCount != 0) {
				output.WriteInt32(2, MaxItemCount);
			}
			if (Items != null) {
				output.WriteMessageArray<ItemData>(3, Items);
			}
		}

		public override int SerializedSize => CalcSerializedSize();

		int CalcSerializedSize() {
			var size = 0;
			if (NextItemId != 0) {
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(1, NextItemId);
			}
			if (MaxItemCount != 0) {
				size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size(2, MaxItemCount);
			}
			if (Items != null) {
				foreach (var item in Items) {
					size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize(3, item);
				}
			}
			return size;
		}

		#region IReadOnlyItemBox
		int IReadOnlyItemBox.NextItemId => NextItemId;
		int IReadOnlyItemBox.MaxItemCount => MaxItemCount;
		/// <summary>
		/// Builds a new list on each access, so changing that list does not change the box.
		/// </summary>
		List<IReadOnlyItemData> IReadOnlyItemBox.Items => Items.Select(x => (IReadOnlyItemData)x).ToList();
		/// <summary>
		/// Throws KeyNotFoundException when the box holds no template-0 entry, as happens with a
		/// box never set up by InitByCreate.
		/// </summary>
		public IReadOnlyItemData NoneItem => GetItem(NONE_ITEM_TEMPLATE_ID);
		public IEnumerable<IReadOnlyItemData> SortItems => Items.OrderBy(item => item.Template.Sort);
		#endregion

		public delegate void UpdateItemEventHandler(IReadOnlyItemData item);

		/// <summary>
		/// Swaps both events for no-op lambdas, which drops every registered handler while keeping
		/// the events callable.
		/// </summary>
		public void ResetEventHandler() {
			addItemEvent_ = a => { };
			consumeItemEvent_ = a => { };
		}
		public void InitByCreate() {
			addItem(NONE_ITEM_TEMPLATE_ID, 1);
		}

		/// <summary>
		/// Starting with a no-op lets addItem and consumeItem raise the event without a null check.
		/// </summary>
		event UpdateItemEventHandler addItemEvent_ = a => { };
		public void RegisterAddItemEvent(UpdateItemEventHandler handler) {
			Utill.RegisterUniqueEvent<UpdateItemEventHandler>(ref this.addItemEvent_, handler);
		}

		event UpdateItemEventHandler consumeItemEvent_ = a => { };
		public void RegisterConsumeItemEvent(UpdateItemEventHandler handler) {
			Utill.RegisterUniqueEvent<UpdateItemEventHandler>(ref this.consumeItemEvent_, handler);
		}

		/// <summary>
		/// Returns the entry even when Produce failed, because the success flag is discarded.
		/// </summary>
		public IReadOnlyItemData AddItem(int itemTemplateId, int count) {
			var (data, isSucces) = addItem(itemTemplateId, count);
			return data;
		}

		(ItemData, bool) addItem(int itemTemplateId, int count) {
			if (!tryGetItem(itemTemplateId, out var data)) {
				data = new ItemData {
					Id = ++NextItemId,
					TemplateId = itemTemplateId,
				};
				data.MaxCount = data.Template.MaxCount;
				Items.Add(data);
			}

			var isSuccess = data.Produce(count);
			if (isSuccess) {
				data.Unseal();
				addItemEvent_(data);

				foreach (var packedItemId in data.Template.PackedItemIds) {
					addItem(packedItemId, 1);
				}
				Dirty = DirtyFlag.ApplyDirty();
			}
			return (data, isSuccess);
		}

		/// <summary>
		/// Passes count explicitly; consumeItem's own default of 0 applies only to calls that omit
		/// it.
		/// </summary>
		public IReadOnlyItemData ConsumeItemById(int itemId, int count = 1) {
			var (data, isSuccess) = consumeItem(itemId, count);
			return data;
		}

		public (IReadOnlyItemData, bool) ConsumeItem(int itemTemplateId, int count = 1) {
			if (tryGetItem(itemTemplateId, out var data)) {
				return consumeItem(data.Id, count);
			} else {
				throw new KeyNotFoundException(string.Format("ConsumeItem ItemTemplateId is not found. ItemTemplateId: {0}", itemTemplateId));
			}
		}

		(ItemData, bool) consumeItem(int itemId, int count = 0) {
			if (tryGetItemById(itemId, out var data)) {
				var isSuccess = data.Consume(count);
				if (isSuccess) {
					consumeItemEvent_(data);
					Dirty = DirtyFlag.ApplyDirty();
				}
				return (data, isSuccess);
			} else {
				throw new KeyNotFoundException(string.Format("ConsumeItem ItemId is not found. ItemId: {0}", itemId));
			}
		}

		/// <summary>
		/// Fires the consume event and marks dirty without checking any result from ConsumeAll.
		/// </summary>
		public IReadOnlyItemData ConsumeAllItem(int itemTemplateId) {
			if (tryGetItem(itemTemplateId, out var data)) {
				data.ConsumeAll();
				consumeItemEvent_(data);
				Dirty = DirtyFlag.ApplyDirty();
				return data;
			} else {
				throw new KeyNotFoundException(string.Format("ConsumeItem ItemTemplateId is not found. ItemTemplateId: {0}", itemTemplateId));
			}
		}

		/// <summary>
		/// Does nothing when the template is not in the box.
		/// </summary>
		public void SetItemMaxCount(int itemTemplateId, int count) {
			if (tryGetItem(itemTemplateId, out var data)) {
				data.SetMaxCount(count);
				Dirty = DirtyFlag.ApplyDirty();
			}
		}

		public IReadOnlyItemData SealItemById(int itemId) {
			if (tryGetItemById(itemId, out var data)) {
				data.Seal();
				Dirty = DirtyFlag.ApplyDirty();
				return data;
			} else {
				throw new KeyNotFoundException(string.Format("SealItem ItemId is not found. ItemId: {0}", itemId));
			}
		}

		public bool CanUseItem(int itemTemplateId) {
			if (tryGetItem(itemTemplateId, out var data)) {
				return data.CanUse;
			}
			return false;
		}

		public bool HasMaxItemPossess(int itemTemplateId) {
			if (tryGetItem(itemTemplateId, out var data)) {
				return data.IsFull;
			}
			return false;
		}

		/// <summary>
		/// With errorIfNotFound false, a missing template returns null instead of throwing.
		/// </summary>
		public IReadOnlyItemData GetItem(int itemTemplateId, bool errorIfNotFound = true) {
			if (tryGetItem(itemTemplateId, out var data)) {
				return data;
			} else {
				 if (errorIfNotFound) {
					throw new KeyNotFoundException(string.Format("GetItem ItemTemplateId is not found. ItemTemplateId: {0}", itemTemplateId));
				}
				return null;
			}
		}

		public IReadOnlyItemData GetItemById(int itemId) {
			if (tryGetItemById(itemId, out var data)) {
				return data;
			} else {
				throw new KeyNotFoundException(string.Format("GetItem ItemTemplateId is not found. ItemId: {0}", itemId));
			}
		}

		/// <summary>
		/// Returns the first entry in list order that matches.
		/// </summary>
		bool tryGetItem(int itemTemplateId, out ItemData data) {
			data = null;

			foreach (var item in Items) {
				if (item.TemplateId == itemTemplateId) {
					data = item;
					return true;
				}
			}
			return false;
		}

		bool tryGetItemById(int itemId, out ItemData data) {
			data = null;

			foreach (var item in Items) {
				if (item.Id == itemId) {
					data = item;
					return true;
				}
			}
			return false;
		}

		public bool HaveEnoughItem(int itemTemplateId, int count = 1) {
			if (tryGetItem(itemTemplateId, out var data)) {
				return data.HaveEnough(count);
			}
			return false;
		}

		public bool HaveEnoughItemById(int itemId, int count = 1) {
			if (tryGetItemById(itemId, out var data)) {
				return data.HaveEnough(count);
			}
			return false;
		}

		/// <summary>
		/// These helpers match every entry whose type includes itemType. With two potion entries
		/// holding 2 and 3, HaveEnoughItems(Potion, 5) is true, HaveEnoughItemTypes(Potion, 3) is
		/// false because it counts entries, and IsItemCountOverFlow(Potion, 5) is false because it
		/// needs strictly more than 5.
		/// </summary>
		public bool HaveEnoughItems(ItemType itemType, int count) {
			var itemList = Items.Where(item => item.Template.ContainsItemType(itemType));
			return itemList.Sum(item => item.Count) >= count;
		}

		public bool HaveEnoughItemTypes(ItemType itemType, int count) {
			var itemList = Items.Where(item => item.Template.ContainsItemType(itemType));
			return itemList.Count() >= count;
		}

		public bool IsItemCountOverFlow(ItemType itemType, int count) {
			var itemList = Items.Where(item => item.Template.ContainsItemType(itemType));
			return itemList.Sum(item => item.Count) > count;
		}

		/// <summary>
		/// Matches "{Key}" or "{Key:Id}", where Key is letters and Id is digits. .NET numbers the
		/// unnamed group first, so Groups[2] is Key and Groups[3] is Id.
		/// </summary>
		static readonly System.Text.RegularExpressions.Regex ItemDisplayDescRegex = new System.Text.RegularExpressions.Regex(@"\{(?<Key>[a-zA-Z]*?)(\:(?<Id>\d*))?\}");

		/// <summary>
		/// Defaults come from the template's name and MaxCount and from the box's count, which is 0
		/// if the item is not held. An empty externalDesc falls back to the template's Desc. For
		/// example, "{ItemNum}/{ItemMaxNum}" with 2 held of a maximum of 5 becomes "2/5".
		/// </summary>
		public string GetDisplayDesc(int itemTemplateId, string externalDesc = "") {
			var item = G.FindItemById(itemTemplateId, true);
			var itemName = item.Name;
			var itemNum = 0;
			var maxNum = item.MaxCount;
			if (tryGetItem(itemTemplateId, out var target)) {
				itemNum = target.Count;
			}

			string desc = externalDesc;
			if (string.IsNullOrEmpty(desc)) {
				desc = item.Desc;
			}

			var regexMatches = ItemDisplayDescRegex.Matches(desc);
			// The array holds ten matches, so a description with more placeholders than that makes
			// CopyTo throw.
			var matches = new System.Text.RegularExpressions.Match[10];
			regexMatches.CopyTo(matches, 0);

			foreach (var m in matches) {
				if (m == null) {
					continue;
				}
				var name = itemName;
				var num = itemNum;
				var max = maxNum;

				// "{Key:Id}" reads another template. Its held count and the entry's MaxCount are
				// used when the box has it; otherwise the count is 0 and the template's MaxCount
				// is used.
				var id = m.Groups[3].Value;
				if (!string.IsNullOrEmpty(id)) {
					var changeId = id.ToInt();
					var changeItem = G.FindItemById(changeId, true);
					name = changeItem.Name;
					num = 0;
					max = changeItem.MaxCount;
					if (tryGetItem(changeId, out var data)) {
						num = data.Count;
						max = data.MaxCount;
					}
				}
				// Replace swaps every copy of the placeholder text at once. Keys other than these
				// three are left in the text.
				switch (m.Groups[2].Value) {
					case "ItemName": {
						desc = desc.Replace(m.Value, name);
						break;
					}
					case "ItemMaxNum": {
						desc = desc.Replace(m.Value, max.ToString());
						break;
					}
					case "ItemNum": {
						desc = desc.Replace(m.Value, num.ToString());
						break;
					}
				}
			}
			System.Array.Clear(matches, 0, 10);
			return desc;
		}

		/// <summary>
		/// Keeps only the entries for which cond returns true, in a new list. No event fires, and
		/// neither NextItemId nor Dirty is changed.
		/// </summary>
		public void DiscardItemsByCond(Func<ItemData, bool> cond) {
			Items = Items.Where(cond).ToList();
		}
	}
}
