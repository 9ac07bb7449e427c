/*
 * Keeps seven integer stats as a protocol buffer message and adds arithmetic on them, with
 * Normalize holding each value to the range from 0 to StatsLimit. The seven-argument constructor,
 * both Set overloads and the + and - operators run Normalize. Parsing, the parameterless
 * constructor, object initializers and Clone do not, so values from those paths can sit outside
 * the range until Normalize is called. Inc, Dec and the operators return new objects and leave
 * their operands unchanged, while Set and Normalize change the receiver in place. Get and
 * HasEnoughStats let callers check one stat by StatsType or all seven at once.
 */
using Google.ProtocolBuffers;
using System;
using System.IO;
using UnityEngine;

namespace Game
{
    /// <summary>ステータス管理クラス</summary>
    public sealed class StatsData : Google.ProtocolBuffers.Message, IReadOnlyStatsData
    {
        public int Vigour = 0;
        public int Endurance = 0;
        public int Strength = 0;
        public int Dexterity = 0;
        public int Agility = 0;
        public int Intelligence = 0;
        public int Wisdom = 0;

        private static readonly StatsData defaultInstance = new StatsData();
        public StatsData() { }

        public static StatsData CreateInstance()
        {
            StatsData result = new StatsData();
            result.Finish();
            return result;
        }
        public static StatsData CreateEmpty() { return new StatsData(); }
        public static StatsData DefaultInstance { get { return defaultInstance; } }
        public override void Init() { }
        public override void Finish() { }

        public static StatsData ParseFrom(byte[] data)
        {
            StatsData result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static StatsData ParseFrom(Stream input)
        {
            StatsData result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }
        public static StatsData ParseFrom(CodedInputStream input)
        {
            StatsData result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Tags 8 through 56 are fields 1 to 7 as varints. Parsed values are stored as read, with
        /// no clamping to StatsLimit.
        /// </summary>
        public override void MergeFrom(CodedInputStream input)
        {
            uint tag = 0;
            while (input.ReadTag(ref tag))
            {
                switch (tag)
                {
                    // Zero is not a valid tag, so the merge throws.
                    case 0: throw InvalidProtocolBufferException.InvalidTag();
                    default:
                        if (WireFormat.IsEndGroupTag(tag))
                            return;
                        // Unknown fields are skipped and not kept.
                        input.SkipField();
                        break;
                    case 8: { input.ReadInt32(ref this.Vigour); break; }
                    case 16: { input.ReadInt32(ref this.Endurance); break; }
                    case 24: { input.ReadInt32(ref this.Strength); break; }
                    case 32: { input.ReadInt32(ref this.Dexterity); break; }
                    case 40: { input.ReadInt32(ref this.Agility); break; }
                    case 48: { input.ReadInt32(ref this.Intelligence); break; }
                    case 56: { input.ReadInt32(ref this.Wisdom); break; }
                }
            }
        }

        /// <summary>
        /// Zero stats are omitted. CalcSerializedSize skips the same ones so SerializedSize matches
        /// the bytes written.
        /// </summary>
        public override void WriteTo(CodedOutputStream output)
        {
            if (this.Vigour != 0)
            {
                output.WriteInt32(1, this.Vigour);
            }
            if (this.Endurance != 0)
            {
                output.WriteInt32(2, this.Endurance);
            }
            if (this.Strength != 0)
            {
                output.WriteInt32(3, this.Strength);
            }
            if (this.Dexterity != 0)
            {
                output.WriteInt32(4, this.Dexterity);
            }
            if (this.Agility != 0)
            {
                output.WriteInt32(5, this.Agility);
            }
            if (this.Intelligence != 0)
            {
                output.WriteInt32(6, this.Intelligence);
            }
            if (this.Wisdom != 0)
            {
                output.WriteInt32(7, this.Wisdom);
            }
        }
        public override int SerializedSize { get { return CalcSerializedSize(); } }

        private int CalcSerializedSize()
        {
            int size = 0;
            if (this.Vigour != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(1, this.Vigour);
            }
            if (this.Endurance != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(2, this.Endurance);
            }
            if (this.Strength != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(3, this.Strength);
            }
            if (this.Dexterity != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(4, this.Dexterity);
            }
            if (this.Agility != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(5, this.Agility);
            }
            if (this.Intelligence != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(6, this.Intelligence);
            }
            if (this.Wisdom != 0)
            {
                size += CodedOutputStream.ComputeInt32Size(7, this.Wisdom);
            }
            return size;
        }

        int IReadOnlyStatsData.Vigour => Vigour;
        int IReadOnlyStatsData.Endurance => Endurance;
        int IReadOnlyStatsData.Strength => Strength;
        int IReadOnlyStatsData.Dexterity => Dexterity;
        int IReadOnlyStatsData.Agility => Agility;
        int IReadOnlyStatsData.Intelligence => Intelligence;
        int IReadOnlyStatsData.Wisdom => Wisdom;

        /// <summary>
        /// Read on every access, so each Normalize call uses the limit in force at that moment.
        /// </summary>
        public static int StatsLimit => G.FigureConfig.StatsLimit;

        /// <summary>
        /// Sum of the seven fields as currently stored, normalized or not.
        /// </summary>
        public int TotalStatistics => Vigour + Endurance + Strength + Dexterity + Agility + Intelligence + Wisdom;

        public StatsData(int vigour, int endurance, int strength, int dexterity, int agility, int intelligence, int wisdom)
        {
            // Goes through Set, so the arguments are clamped. With StatsLimit 99, new
            // StatsData(120, -3, 0, 0, 0, 0, 0) holds Vigour 99 and Endurance 0.
            Set(vigour, endurance, strength, dexterity, agility, intelligence, wisdom);
        }

        public int Get(StatsType statsType)
        {
            switch (statsType)
            {
                case StatsType.Vigour: return Vigour;
                case StatsType.Endurance: return Endurance;
                case StatsType.Strength: return Strength;
                case StatsType.Dexterity: return Dexterity;
                case StatsType.Agility: return Agility;
                case StatsType.Intelligence: return Intelligence;
                case StatsType.Wisdom: return Wisdom;
                // Any StatsType outside the seven handled here throws instead of returning a
                // value.
                default: throw new Exception($"Unsupported StatsType. StatsType: {statsType}");
            }
        }

        public void Set(int vigour, int endurance, int strength, int dexterity, int agility, int intelligence, int wisdom)
        {
            Vigour = vigour;
            Endurance = endurance;
            Strength = strength;
            Dexterity = dexterity;
            Agility = agility;
            Intelligence = intelligence;
            Wisdom = wisdom;

            // Runs after all seven fields are assigned and clamps each one on its own.
            Normalize();
        }

        public void Set(StatsData statsData)
        {
            // Copies through the seven-argument Set, so out-of-range values in the source are
            // clamped on the way in, and the source itself is not changed.
            Set
            (
                statsData.Vigour,
                statsData.Endurance,
                statsData.Strength,
                statsData.Dexterity,
                statsData.Agility,
                statsData.Intelligence,
                statsData.Wisdom
            );
        }

        public StatsData Inc(StatsData statsData)
        {
            // Returns a new object, leaving this instance's values as they were.
            return this + statsData;
        }
        
        public StatsData Inc(int vigour, int endurance, int strength, int dexterity, int agility, int intelligence, int wisdom)
        {
           // The deltas pass through the normalizing constructor first, so negative arguments
           // become 0 and cannot lower a stat. Inc(-5, 0, 0, 0, 0, 0, 0) returns Vigour unchanged.
           return Inc(new StatsData(vigour, endurance, strength, dexterity, agility, intelligence, wisdom));
        }

        public StatsData Dec(StatsData statsData)
        {
            return this - statsData;
        }

        public StatsData Dec(int vigour, int endurance, int strength, int dexterity, int agility, int intelligence, int wisdom)
        {
           // The deltas are clamped the same way. A negative argument becomes 0, so it cannot
           // raise a stat, and a delta above StatsLimit is cut to StatsLimit before subtracting.
           return Dec(new StatsData(vigour, endurance, strength, dexterity, agility, intelligence, wisdom));
        }

        public bool HasEnoughStats(IReadOnlyStatsData statsData)
        {
            // True only if every one of the seven stats meets its requirement. A single stat short
            // makes the whole check false.
            return Vigour >= statsData.Vigour
                && Endurance >= statsData.Endurance
                && Strength >= statsData.Strength
                && Dexterity >= statsData.Dexterity
                && Agility >= statsData.Agility
                && Intelligence >= statsData.Intelligence
                && Wisdom >= statsData.Wisdom;
        }

        public bool HasEnoughStats(StatsType statsType, int value)
        {
            // An unsupported StatsType throws through Get.
            return Get(statsType) >= value;
        }

        /// <summary>
        /// Mutates in place and returns this, so it can end an initializer expression as the
        /// operators do.
        /// </summary>
        public StatsData Normalize()
        {
            Vigour = Math.Clamp(Vigour, 0, StatsLimit);
            Endurance = Math.Clamp(Endurance, 0, StatsLimit);
            Strength = Math.Clamp(Strength, 0, StatsLimit);
            Dexterity = Math.Clamp(Dexterity, 0, StatsLimit);
            Agility = Math.Clamp(Agility, 0, StatsLimit);
            Intelligence = Math.Clamp(Intelligence, 0, StatsLimit);
            Wisdom = Math.Clamp(Wisdom, 0, StatsLimit);
            return this; 
        }

        public StatsData Clone()
        {
            // Copies the field values without normalizing, so out-of-range values are kept.
            return new StatsData()
            {
                Vigour = Vigour,
                Endurance = Endurance,
                Strength = Strength,
                Dexterity = Dexterity,
                Agility = Agility,
                Intelligence = Intelligence,
                Wisdom = Wisdom,
            };
        }

        /// <summary>
        /// Adds field by field, then clamps. With StatsLimit 99, Vigour 90 plus 20 gives 99.
        /// </summary>
        public static StatsData operator +(StatsData a, StatsData b)
        {
            return new StatsData()
            {
                Vigour = a.Vigour + b.Vigour,
                Endurance = a.Endurance + b.Endurance,
                Strength = a.Strength + b.Strength,
                Dexterity = a.Dexterity + b.Dexterity,
                Agility = a.Agility + b.Agility,
                Intelligence = a.Intelligence + b.Intelligence,
                Wisdom = a.Wisdom + b.Wisdom,
            }.Normalize();
        }

        /// <summary>
        /// Subtracts field by field, then clamps at 0, so Strength 5 minus 8 gives 0, not -3.
        /// Neither operand is modified.
        /// </summary>
        public static StatsData operator -(StatsData a, StatsData b)
        {
            return new StatsData()
            {
                Vigour = a.Vigour - b.Vigour,
                Endurance = a.Endurance - b.Endurance,
                Strength = a.Strength - b.Strength,
                Dexterity = a.Dexterity - b.Dexterity,
                Agility = a.Agility - b.Agility,
                Intelligence = a.Intelligence - b.Intelligence,
                Wisdom = a.Wisdom - b.Wisdom,
            }.Normalize();
        }
    }
}
