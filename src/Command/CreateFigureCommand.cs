/*
 * Defines the creation request for a figure as a protocol buffer message whose fields are public
 * and read and written directly. The static ParseFrom overloads build a fresh instance and fill it
 * through MergeFrom, which decodes tags until the input ends. WriteTo encodes the fields in
 * ascending field-number order, and CalcSerializedSize repeats the same presence checks to predict
 * the byte count. A scalar or string field left at its default (0, false, "", or the None enum
 * value) is not written. A message or list field is written whenever it is non-null. As a result,
 * an absent field reads back as the initializer value declared here.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Google.ProtocolBuffers;
namespace Command {
    /// <summary>
    /// This attribute enables .NET runtime serialization of the public fields, which is independent
    /// of the protocol buffer encoding done by WriteTo and MergeFrom.
    /// </summary>
    [global::System.Serializable]
    public sealed class CreateFigureCommand : Google.ProtocolBuffers.Message {
        public int FigureTemplateId = 0;
        public bool IsPlayer = false;
        public bool IsPartner = false;
        public int PartyIndex = 0;
        public int GroupId = 0;
        /// <summary>
        /// NoneFigureType counts as unset: WriteTo and CalcSerializedSize skip it, and a message
        /// without field 6 leaves this value in place when parsed.
        /// </summary>
        public Game.FigureType AdditionalFigureType = Game.FigureType.NoneFigureType;
        public Game.FigureRegionType RegionType = Game.FigureRegionType.NoneFigureRegionType;
        /// <summary>
        /// Position and Rotation start as fresh vector instances rather than null, so WriteTo emits
        /// fields 8 and 9 even when they hold nothing but defaults. Setting them to null omits
        /// those fields.
        /// </summary>
        public Game.QuabetroVector3 Position = new Game.QuabetroVector3();
        public Game.QuabetroVector3 Rotation = new Game.QuabetroVector3();
        public string PatrolWayName = "";
        public string MapEventKey = "";
        public string BehaviorType = "";
        public string ActorKey = "";
        /// <summary>
        /// The list is never replaced by MergeFrom; tag 114 appends to it, so merging two inputs
        /// into one instance concatenates their tags.
        /// </summary>
        public List<string> IdentificationTags = new List<string>();
        public int DropItemLottId = 0;
        public int DropItemSetId = 0;
        public string DefaultAnimation = "";
        public int PatrolPoints = 0;
        /// <summary>
        /// The float is written only when it differs from 0F, so -0F compares equal and is dropped,
        /// while NaN compares unequal and is written as field 19.
        /// </summary>
        public float DefaultHealthRate = 0F;
        public bool IsDeathFromStart = false;
        ///<summary>
        /// FoWセンサーを無効にするか
        ///</summary>
        public bool DisabledFogOfWarSensor = false;
        ///<summary>
        /// プレイヤー接近時にトーク開始するエネミーのトークキー
        ///</summary>
        public string CasualTalkKeyOnPlayerNearby = "";
        public int InventoryId = 0;
        public int MonsterLevel = 0;
        public int ObjectHash = 0;
        /// <summary>
        /// Field 26 holds repeated CreateFigureOption enum values. MergeFrom accepts them in both
        /// the one-value-per-tag form and the length-delimited packed form.
        /// </summary>
        public List<CreateFigureOption> Option = new List<CreateFigureOption>();
        public CreateFigureCommand() {}
        /// <summary>
        /// Finish has an empty body in this class, so CreateInstance and CreateEmpty both yield an
        /// instance holding only the initializer values above.
        /// </summary>
        public static CreateFigureCommand CreateInstance() {
            CreateFigureCommand result = new CreateFigureCommand();
            result.Finish();
            return result;
        }
        public static CreateFigureCommand CreateEmpty() {
            return new CreateFigureCommand();
        }
        public static CreateFigureCommand DefaultInstance { get { return defaultInstance; } }
        /// <summary>
        /// The shared instance has public mutable fields and lists, so any change made through
        /// DefaultInstance is seen by every other caller of it.
        /// </summary>
        private static readonly CreateFigureCommand defaultInstance = new CreateFigureCommand();
        public override void Init() {
        }
        public override void Finish() {
        }
        /// <summary>
        /// The byte[] and Stream overloads hand the data to MergeFrom overloads inherited from the
        /// Message base class. The resulting message starts from defaults, so it contains only what
        /// the input supplies.
        /// </summary>
        public static CreateFigureCommand ParseFrom( byte[] data ) {
            CreateFigureCommand result = CreateInstance();
            result.MergeFrom( data );
            return result;
        }
        public static CreateFigureCommand ParseFrom( Stream input ) {
            CreateFigureCommand result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        public static CreateFigureCommand ParseFrom( Google.ProtocolBuffers.CodedInputStream input ) {
            CreateFigureCommand result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        /// <summary>
        /// Each tag is (field number &lt;&lt; 3) | wire type. For scalars and strings the last
        /// occurrence wins, repeated fields append, and tags with no matching case are skipped and
        /// not kept, so re-serializing drops them.
        /// </summary>
        public override void MergeFrom( CodedInputStream input ) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch ( tag ) {
                    case 0: {
                        // A tag of 0 never names a valid field, so it is reported as corrupt input
                        // instead of being skipped.
                        throw InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        // An end-group tag ends this message early, which happens when it is
                        // decoded as a group nested inside an outer message.
                        if ( WireFormat.IsEndGroupTag( tag ) ) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    // For example, 8 = (1 << 3) | 0, which is field 1 with varint wire type. Every
                    // varint case below follows the same pattern.
                    case 8: {
                        input.ReadInt32( ref FigureTemplateId );
                        break;
                    }
                    case 16: {
                        input.ReadBool( ref IsPlayer );
                        break;
                    }
                    case 24: {
                        input.ReadBool( ref IsPartner );
                        break;
                    }
                    case 32: {
                        input.ReadInt32( ref PartyIndex );
                        break;
                    }
                    case 40: {
                        input.ReadInt32( ref GroupId );
                        break;
                    }
                    case 48: {
                        input.ReadEnum( ref AdditionalFigureType );
                        break;
                    }
                    case 56: {
                        input.ReadEnum( ref RegionType );
                        break;
                    }
                    // 66 = (8 << 3) | 2, a length-delimited sub-message. ReadMessage merges into
                    // the existing Position object, which therefore must not be null when this tag
                    // arrives.
                    case 66: {
                        input.ReadMessage( Position );
                        break;
                    }
                    case 74: {
                        input.ReadMessage( Rotation );
                        break;
                    }
                    case 82: {
                        input.ReadString(ref PatrolWayName);
                        break;
                    }
                    case 90: {
                        input.ReadString(ref MapEventKey);
                        break;
                    }
                    case 98: {
                        input.ReadString(ref BehaviorType);
                        break;
                    }
                    case 106: {
                        input.ReadString(ref ActorKey);
                        break;
                    }
                    case 114: {
                        // The null guard restores the list if a caller assigned null to the public
                        // field, so the read has somewhere to append.
                        if (IdentificationTags == null) IdentificationTags = new List<string>();
                        input.ReadStringArray(tag, IdentificationTags);
                        break;
                    }
                    case 120: {
                        input.ReadInt32( ref DropItemLottId );
                        break;
                    }
                    case 128: {
                        input.ReadInt32( ref DropItemSetId );
                        break;
                    }
                    case 138: {
                        input.ReadString(ref DefaultAnimation);
                        break;
                    }
                    case 144: {
                        input.ReadInt32( ref PatrolPoints );
                        break;
                    }
                    // 157 = (19 << 3) | 5, which is field 19 with fixed32 wire type, the four-byte
                    // encoding used for float.
                    case 157: {
                        input.ReadFloat( ref DefaultHealthRate );
                        break;
                    }
                    case 160: {
                        input.ReadBool( ref IsDeathFromStart );
                        break;
                    }
                    case 168: {
                        input.ReadBool( ref DisabledFogOfWarSensor );
                        break;
                    }
                    case 178: {
                        input.ReadString(ref CasualTalkKeyOnPlayerNearby);
                        break;
                    }
                    case 184: {
                        input.ReadInt32( ref InventoryId );
                        break;
                    }
                    case 192: {
                        input.ReadInt32( ref MonsterLevel );
                        break;
                    }
                    case 200: {
                        input.ReadInt32( ref ObjectHash );
                        break;
                    }
                    // 208 = (26 << 3) | 0 is a single varint enum, and 210 = (26 << 3) | 2 is a
                    // packed run of them. The tag is passed on so ReadEnumArray can tell the two
                    // forms apart.
                    case 210: 
                    case 208: {
                        if (Option == null) Option = new List<CreateFigureOption>();
                        input.ReadEnumArray(tag, Option);
                        break;
                    }
                }
            } // while
        }
        /// <summary>
        /// Output follows the same presence rules as CalcSerializedSize. Any condition changed here
        /// must also be changed there, or SerializedSize will no longer match the bytes written.
        /// </summary>
        public override void WriteTo( CodedOutputStream output ) {
            if ( FigureTemplateId != 0 ) {
                output.WriteInt32( 1, FigureTemplateId );
            }
            if ( IsPlayer != false ) {
                output.WriteBool( 2, IsPlayer );
            }
            if ( IsPartner != false ) {
                output.WriteBool( 3, IsPartner );
            }
            if ( PartyIndex != 0 ) {
                output.WriteInt32( 4, PartyIndex );
            }
            if ( GroupId != 0 ) {
                output.WriteInt32( 5, GroupId );
            }
            if (AdditionalFigureType != Game.FigureType.NoneFigureType) {
                // The enum is passed both as its int wire value and as the boxed enum value. It is
                // skipped when it equals NoneFigureType, mirroring the read side.
                output.WriteEnum( 6, (int) AdditionalFigureType, AdditionalFigureType );
            }
            if ( RegionType != Game.FigureRegionType.NoneFigureRegionType ) {
                output.WriteEnum( 7, (int) RegionType, RegionType );
            }
            if ( Position != null ) {
                output.WriteMessage( 8, Position );
            }
            if ( Rotation != null ) {
                output.WriteMessage( 9, Rotation );
            }
            if ( PatrolWayName != "" ) {
                output.WriteString( 10, PatrolWayName );
            }
            if ( MapEventKey != "" ) {
                output.WriteString( 11, MapEventKey );
            }
            if ( BehaviorType != "" ) {
                output.WriteString( 12, BehaviorType );
            }
            if ( ActorKey != "" ) {
                output.WriteString( 13, ActorKey );
            }
            if ( IdentificationTags != null ) {
                // Unlike the string fields, the list is checked only for null, so an empty list
                // reaches WriteStringArray and contributes nothing to the size.
                output.WriteStringArray( 14, IdentificationTags );
            }
            if ( DropItemLottId != 0 ) {
                output.WriteInt32( 15, DropItemLottId );
            }
            if ( DropItemSetId != 0 ) {
                output.WriteInt32( 16, DropItemSetId );
            }
            if ( DefaultAnimation != "" ) {
                output.WriteString( 17, DefaultAnimation );
            }
            if ( PatrolPoints != 0 ) {
                output.WriteInt32( 18, PatrolPoints );
            }
            if ( DefaultHealthRate != 0F ) {
                output.WriteFloat( 19, DefaultHealthRate );
            }
            if ( IsDeathFromStart != false ) {
                output.WriteBool( 20, IsDeathFromStart );
            }
            if ( DisabledFogOfWarSensor != false ) {
                output.WriteBool( 21, DisabledFogOfWarSensor );
            }
            if ( CasualTalkKeyOnPlayerNearby != "" ) {
                output.WriteString( 22, CasualTalkKeyOnPlayerNearby );
            }
            if ( InventoryId != 0 ) {
                output.WriteInt32( 23, InventoryId );
            }
            if ( MonsterLevel != 0 ) {
                output.WriteInt32( 24, MonsterLevel );
            }
            if ( ObjectHash != 0 ) {
                output.WriteInt32( 25, ObjectHash );
            }
            if ( Option != null ) {
                // Field 26 is written through the ProtocolBuffersPatch helper rather than a
                // CodedOutputStream method. Its byte layout is therefore set by that helper.
                ProtocolBuffersPatch.WriteEnumArray( output, 26, Option );
            }
        }
        /// <summary>
        /// The size is computed with the same checks and field numbers as WriteTo. Each term is the
        /// tag size plus the value size from CodedOutputStream's Compute methods.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if ( FigureTemplateId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 1, FigureTemplateId );
            }
            if ( IsPlayer != false ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize( 2, IsPlayer );
            }
            if ( IsPartner != false ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize( 3, IsPartner );
            }
            if ( PartyIndex != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 4, PartyIndex );
            }
            if ( GroupId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 5, GroupId );
            }
            if ( AdditionalFigureType != Game.FigureType.NoneFigureType ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize( 6, (int) AdditionalFigureType );
            }
            if ( RegionType != Game.FigureRegionType.NoneFigureRegionType ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize( 7, (int) RegionType );
            }
            if ( Position != null ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize( 8, Position );
            }
            if ( Rotation != null ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize( 9, Rotation );
            }
            if ( PatrolWayName != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 10, PatrolWayName );
            }
            if ( MapEventKey != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 11, MapEventKey );
            }
            if ( BehaviorType != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 12, BehaviorType );
            }
            if ( ActorKey != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 13, ActorKey );
            }
            if ( IdentificationTags != null ) {
                // Each string is counted with its own field-14 tag, matching one tagged entry per
                // element. A list of two tags adds two ComputeStringSize terms.
                foreach(string element__ in IdentificationTags) {
                    size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 14, element__ );
                }
            }
            if ( DropItemLottId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 15, DropItemLottId );
            }
            if ( DropItemSetId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 16, DropItemSetId );
            }
            if ( DefaultAnimation != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 17, DefaultAnimation );
            }
            if ( PatrolPoints != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 18, PatrolPoints );
            }
            if ( DefaultHealthRate != 0F ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize( 19, DefaultHealthRate );
            }
            if ( IsDeathFromStart != false ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize( 20, IsDeathFromStart );
            }
            if ( DisabledFogOfWarSensor != false ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize( 21, DisabledFogOfWarSensor );
            }
            if ( CasualTalkKeyOnPlayerNearby != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 22, CasualTalkKeyOnPlayerNearby );
            }
            if ( InventoryId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 23, InventoryId );
            }
            if ( MonsterLevel != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 24, MonsterLevel );
            }
            if ( ObjectHash != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 25, ObjectHash );
            }
            if ( Option != null ) {
                // Each option is counted as its own field-26 tag plus varint, which is the
                // unpacked form. An empty or null list adds 0.
                foreach(CreateFigureOption element__ in Option) {
                    size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize( 26, (int) element__ );
                }
            }
            return size;
        }
        /// <summary>
        /// The size is recomputed on every read, with no caching, so the cost grows with the two
        /// list lengths.
        /// </summary>
        public override int SerializedSize {
            get  {
                return CalcSerializedSize();
            }
        }
    } // class CreateFigureCommand
} // namespace Command
