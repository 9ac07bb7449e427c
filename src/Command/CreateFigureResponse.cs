/*
 * Carries the result of creating a figure as a protocol buffer message. It encodes the new
 * figure's id plus a subset of the placement and behavior values found in CreateFigureCommand,
 * under its own field numbers 1 to 11. ParseFrom fills a fresh instance through MergeFrom, and
 * WriteTo and CalcSerializedSize share one set of presence checks, skipping zero, false and empty
 * strings. FigureViewModel is never read or written by the encoding. The FigureData and Template
 * properties reach through it, so it must be assigned in memory before they are used.
 */
using System.IO;
using System.Collections.Generic;
using Google.ProtocolBuffers;
namespace Command {
    /// <summary>
    /// The field numbers differ from CreateFigureCommand; for example, Position is field 2 here and
    /// field 8 there, so bytes of one type cannot be parsed as the other.
    /// </summary>
    public sealed class CreateFigureResponse : Google.ProtocolBuffers.Message {
        /// <summary>
        /// FigureViewModel has no initializer and does not take part in MergeFrom or WriteTo, so a
        /// parsed response always holds null here until code assigns it.
        /// </summary>
        public FigureViewModel FigureViewModel;
        public int FigureId = 0;
        /// <summary>
        /// Position and Rotation start non-null, so fields 2 and 3 are always emitted unless set to
        /// null. MergeFrom reads into these same objects.
        /// </summary>
        public Game.QuabetroVector3 Position = new Game.QuabetroVector3();
        public Game.QuabetroVector3 Rotation = new Game.QuabetroVector3();
        public string PatrolWayName = "";
        public string BehaviorType = "";
        public string ActorKey = "";
        /// <summary>
        /// Tag 58, which is (7 &lt;&lt; 3) | 2, appends one string per occurrence, so repeated
        /// merges accumulate entries instead of replacing them.
        /// </summary>
        public List<string> IdentificationTags = new List<string>();
        public string DefaultAnimation = "";
        public int PatrolPoints = 0;
        public bool DisabledFogOfWarSensor = false;
        public int ObjectHash = 0;
        public CreateFigureResponse() {}
        /// <summary>
        /// Finish is empty here, so this gives the same default-valued instance as CreateEmpty.
        /// </summary>
        public static CreateFigureResponse CreateInstance() {
            CreateFigureResponse result = new CreateFigureResponse();
            result.Finish();
            return result;
        }
        public static CreateFigureResponse CreateEmpty() {
            return new CreateFigureResponse();
        }
        public static CreateFigureResponse DefaultInstance { get { return defaultInstance; } }
        /// <summary>
        /// The shared instance is mutable through its public fields, so changes to it affect every
        /// user of DefaultInstance.
        /// </summary>
        private static readonly CreateFigureResponse defaultInstance = new CreateFigureResponse();
        public override void Init() {
        }
        public override void Finish() {
        }
        public static CreateFigureResponse ParseFrom( byte[] data ) {
            CreateFigureResponse result = CreateInstance();
            result.MergeFrom( data );
            return result;
        }
        public static CreateFigureResponse ParseFrom( Stream input ) {
            CreateFigureResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        public static CreateFigureResponse ParseFrom( Google.ProtocolBuffers.CodedInputStream input ) {
            CreateFigureResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        /// <summary>
        /// Tags are (field &lt;&lt; 3) | wire type. For example, 18 = (2 &lt;&lt; 3) | 2 is the
        /// length-delimited Position. Unmatched tags are skipped and lost, and tag 0 is rejected as
        /// invalid.
        /// </summary>
        public override void MergeFrom( CodedInputStream input ) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch ( tag ) {
                    case 0: {
                        throw InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        // An end-group tag stops decoding and returns control to the caller that
                        // started the group.
                        if ( WireFormat.IsEndGroupTag( tag ) ) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 8: {
                        input.ReadInt32( ref FigureId );
                        break;
                    }
                    case 18: {
                        // ReadMessage merges into the current Position object rather than
                        // allocating one, so Position must be non-null when tag 18 arrives.
                        input.ReadMessage( Position );
                        break;
                    }
                    case 26: {
                        input.ReadMessage( Rotation );
                        break;
                    }
                    case 34: {
                        input.ReadString(ref PatrolWayName);
                        break;
                    }
                    case 42: {
                        input.ReadString(ref BehaviorType);
                        break;
                    }
                    case 50: {
                        input.ReadString(ref ActorKey);
                        break;
                    }
                    case 58: {
                        if (IdentificationTags == null) IdentificationTags = new List<string>();
                        input.ReadStringArray(tag, IdentificationTags);
                        break;
                    }
                    case 66: {
                        input.ReadString(ref DefaultAnimation);
                        break;
                    }
                    case 72: {
                        input.ReadInt32( ref PatrolPoints );
                        break;
                    }
                    case 80: {
                        input.ReadBool( ref DisabledFogOfWarSensor );
                        break;
                    }
                    case 88: {
                        input.ReadInt32( ref ObjectHash );
                        break;
                    }
                }
            } // while
        }
        /// <summary>
        /// Fields are written in ascending number order, and only when non-default. These
        /// conditions must stay identical to CalcSerializedSize for SerializedSize to be accurate.
        /// </summary>
        public override void WriteTo( CodedOutputStream output ) {
            if ( FigureId != 0 ) {
                output.WriteInt32( 1, FigureId );
            }
            if ( Position != null ) {
                output.WriteMessage( 2, Position );
            }
            if ( Rotation != null ) {
                output.WriteMessage( 3, Rotation );
            }
            if ( PatrolWayName != "" ) {
                output.WriteString( 4, PatrolWayName );
            }
            if ( BehaviorType != "" ) {
                output.WriteString( 5, BehaviorType );
            }
            if ( ActorKey != "" ) {
                output.WriteString( 6, ActorKey );
            }
            if ( IdentificationTags != null ) {
                output.WriteStringArray( 7, IdentificationTags );
            }
            if ( DefaultAnimation != "" ) {
                output.WriteString( 8, DefaultAnimation );
            }
            if ( PatrolPoints != 0 ) {
                output.WriteInt32( 9, PatrolPoints );
            }
            if ( DisabledFogOfWarSensor != false ) {
                output.WriteBool( 10, DisabledFogOfWarSensor );
            }
            if ( ObjectHash != 0 ) {
                output.WriteInt32( 11, ObjectHash );
            }
        }
        /// <summary>
        /// The size mirrors WriteTo term by term. The string list contributes one tagged entry per
        /// element, and an empty list adds 0.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if ( FigureId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 1, FigureId );
            }
            if ( Position != null ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize( 2, Position );
            }
            if ( Rotation != null ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize( 3, Rotation );
            }
            if ( PatrolWayName != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 4, PatrolWayName );
            }
            if ( BehaviorType != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 5, BehaviorType );
            }
            if ( ActorKey != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 6, ActorKey );
            }
            if ( IdentificationTags != null ) {
                foreach(string element__ in IdentificationTags) {
                    size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 7, element__ );
                }
            }
            if ( DefaultAnimation != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 8, DefaultAnimation );
            }
            if ( PatrolPoints != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 9, PatrolPoints );
            }
            if ( DisabledFogOfWarSensor != false ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize( 10, DisabledFogOfWarSensor );
            }
            if ( ObjectHash != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 11, ObjectHash );
            }
            return size;
        }
        /// <summary>
        /// Recomputed on every access with no cached value.
        /// </summary>
        public override int SerializedSize {
            get  {
                return CalcSerializedSize();
            }
        }
        /// <summary>
        /// Dereferences FigureViewModel, so it throws NullReferenceException if FigureViewModel was
        /// not assigned, as with any freshly parsed response.
        /// </summary>
        public Game.IReadOnlyFigureModel FigureData {
            get { return FigureViewModel.Figure; }
        }
        /// <summary>
        /// Goes two levels down through FigureViewModel.Figure, so it needs both FigureViewModel
        /// and its Figure to be non-null.
        /// </summary>
        public Master.FigureTemplate Template {
            get { return FigureViewModel.Figure.Template; }
        }
    } // class CreateFigureResponse
} // namespace Command
