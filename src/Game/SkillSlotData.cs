// Generated from .proto file, do not edit
using System;
using System.Linq;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using Master;

namespace Game
{

    public sealed class SkillSlotData : Message, IReadOnlySkillSlotData
    {
        #region Static
        public static class Types
        {
            public enum SlotType
            {
                None = 0,

                /// <summary>
                /// すべて入る
                /// </summary>
                Any = 1,
                Attack = 2,
                Support = 4,
                
                /// <summary>
                /// スキルスロットのみ装備可。PassiveEquipment(規格外装備)の装備不可
                /// </summary>
                Passive = 8,
            }
        }

        private static readonly SkillSlotData defaultInstance = new SkillSlotData();

        #endregion

        /// <summary>
        /// <para> アイテム情報 </para>
        /// </summary>
        IReadOnlyItemBox itemBox_;

        public SkillSlotData()
        {
        }

        public static SkillSlotData CreateInstance()
        {
            SkillSlotData plSkillSlotData = new SkillSlotData();
            plSkillSlotData.Finish();
            return plSkillSlotData;
        }

        public static SkillSlotData CreateEmpty()
        {
            return new SkillSlotData();
        }

        public static SkillSlotData DefaultInstance
        {
            get => defaultInstance;
        }

        #region Fields

        public Int32 Index = 0;
        public SkillSlotData.Types.SlotType SlotType = SkillSlotData.Types.SlotType.None;
        public Int32 ItemId = 0;

        #endregion

        #region Properties

        Int32 IReadOnlySkillSlotData.Index => Index;
        SkillSlotData.Types.SlotType IReadOnlySkillSlotData.SlotType => SlotType;
        Int32 IReadOnlySkillSlotData.ItemId => ItemId;

        public IReadOnlyItemData Item => itemBox_.GetItemById(ItemId);
        public SkillSlotData.Types.SlotType CurrentEquipItemSlotType => Item.Template.SlotType;
        public bool Equipped => Item.Template.IsNone == false;

        #endregion

        public override void Init()
        {
        }

        public override void Finish()
        {
        }

        public static SkillSlotData ParseFrom(byte[] data)
        {
            SkillSlotData result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static SkillSlotData ParseFrom(System.IO.Stream input)
        {
            SkillSlotData result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static SkillSlotData ParseFrom(CodedInputStream input)
        {
            SkillSlotData result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public override void MergeFrom(CodedInputStream input)
        {
            uint tag;
            int field_number;

            while (input.ReadTag(out tag))
            {
                switch (tag)
                {
                    case 0:
                        throw InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (WireFormat.IsEndGroupTag(tag))
                        {
                            return;
                        }

                        input.SkipField();
                        break;
                    case 8:
                        input.ReadInt32(ref Index);
                        break;
                    case 16:
                        input.ReadEnum(ref SlotType);
                        break;
                    case 24:
                        input.ReadInt32(ref ItemId);
                        break;
                }
            }
        }

        public override void WriteTo(CodedOutputStream output)
        {
            if (Index != 0)
            {
                output.WriteInt32(1, Index);
            }

            if (SlotType != SkillSlotData.Types.SlotType.None)
            {
                output.WriteEnum(2, (int) SlotType, SlotType);
            }

            if (ItemId != 0)
            {
                output.WriteInt32(3, ItemId);
            }
        }

        public override int SerializedSize
        {
            get => CalcSerializedSize();
        }

        private int CalcSerializedSize()
        {
            int size = 0;

            if (Index != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(1, Index);
            }

            if (SlotType != SkillSlotData.Types.SlotType.None)
            {
                size += CodedOutputStream.ComputeEnumSize(2, (int) SlotType);
            }

            if (ItemId != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(3, ItemId);
            }

            return size;
        }
        
        /// <summary>
        /// <para> スキルスロットデータの初期化 </para>
        /// </summary>
        public SkillSlotData(int index, int itemId, SkillSlotData.Types.SlotType slotType = SkillSlotData.Types.SlotType.Any)
        {
            Index = index;
            ItemId = itemId;
            SlotType = slotType;
        }
        
        /// <summary>
        /// <para> アイテム情報を使って初期化 </para>
        /// </summary>
        public void Init(IReadOnlyItemBox itemBox)
        {
            itemBox_ = itemBox;
        }

        /// <summary>
        /// <para> 渡したスロットタイプに対応しているか </para>
        /// </summary>
        public bool ContainsSlotType(SkillSlotData.Types.SlotType slotType)
        {
            return (SlotType & slotType) != 0;
        }
        
        /// <summary>
        /// <para> 現在装備しているアイテムが渡したスロットタイプに対応しているか </para>
        /// </summary>
        public bool ContainsCurrentEquipItemSlotType(SkillSlotData.Types.SlotType slotType)
        {
            return (CurrentEquipItemSlotType & slotType) != 0;
        }
        
        /// <summary>
        /// <para> 渡したアイテムを装備可能か </para>
        /// </summary>
        public bool HasEquipable(int itemId)
        {
            var item = itemBox_.GetItemById(itemId);
            if (SlotType == SkillSlotData.Types.SlotType.Any)
            {
                bool b = item.Template.ItemType == ItemType.AttackTech;
                b |= item.Template.ItemType == ItemType.SupportTech;
                b |= item.Template.ItemType == ItemType.PassiveItem;
                return b;
            }
            else
            {
                return ContainsSlotType(item.Template.SlotType);
            }
        }
        
        /// <summary>
        /// <para> 装備する </para>
        /// </summary>
        public void Equip(int itemId)
        {
            if (!HasEquipable(itemId))
            {
                var item = itemBox_.GetItemById(itemId);
                throw new Exception($"This item does not correspond to the slot. SkillSlot.SlotType: {string.Join(", ", SlotType)} ItemTemplateId: {item.TemplateId}");
            }

            ItemId = itemId;
        }

        /// <summary>
        /// <para> 装備解除する </para>
        /// </summary>
        public void Unequip()
        {
            ItemId = itemBox_.NoneItem.Id;
        }
        
        /// <summary>
        /// <para> アイテム種別からスロットの種別に変換 </para>
        /// </summary>
        public static SkillSlotData.Types.SlotType ItemTypeToSlotType(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.AttackTech:
                    return SkillSlotData.Types.SlotType.Attack;
                case ItemType.SupportTech:
                    return SkillSlotData.Types.SlotType.Support;
                case ItemType.PassiveItem:
                    return SkillSlotData.Types.SlotType.Passive;
                default:
                    return SkillSlotData.Types.SlotType.Any;
            }
        }
    }
}
