/*
 * Encodes a map creation request with two fields: the template id as varint field 1 and a UI name
 * as string field 2. ParseFrom builds a fresh instance and fills it with MergeFrom. WriteTo and
 * CalcSerializedSize both skip fields that hold 0 or the empty string. A request with both fields
 * at their defaults therefore serializes to zero bytes and parses back to the same values.
 */
using System.IO;
using Google.ProtocolBuffers;
namespace Command {
    public sealed class CreateMapCommand : Google.ProtocolBuffers.Message {
        public int MapTemplateId = 0;
        public string UiName = "";
        /// <summary>
        /// Finish is empty, so CreateInstance and CreateEmpty differ only in that CreateInstance
        /// calls it.
        /// </summary>
        public CreateMapCommand() {}
        public static CreateMapCommand CreateInstance() {
            CreateMapCommand result = new CreateMapCommand();
            result.Finish();
            return result;
        }
        public static CreateMapCommand CreateEmpty() {
            return new CreateMapCommand();
        }
        public static CreateMapCommand DefaultInstance { get { return defaultInstance; } }
        /// <summary>
        /// The shared default instance has public mutable fields, so writes to it are visible to
        /// every caller of DefaultInstance.
        /// </summary>
        private static readonly CreateMapCommand defaultInstance = new CreateMapCommand();
        public override void Init() {
        }
        public override void Finish() {
        }
        public static CreateMapCommand ParseFrom( byte[] data ) {
            CreateMapCommand result = CreateInstance();
            result.MergeFrom( data );
            return result;
        }
        public static CreateMapCommand ParseFrom( Stream input ) {
            CreateMapCommand result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        public static CreateMapCommand ParseFrom( Google.ProtocolBuffers.CodedInputStream input ) {
            CreateMapCommand result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        /// <summary>
        /// 8 = (1 &lt;&lt; 3) | 0 reads the template id, and 18 = (2 &lt;&lt; 3) | 2 reads the
        /// name. Later occurrences overwrite earlier ones, and unknown fields are skipped and not
        /// kept.
        /// </summary>
        public override void MergeFrom( CodedInputStream input ) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch ( tag ) {
                    case 0: {
                        // Tag 0 is never a valid field key, so it aborts the parse with an
                        // exception.
                        throw InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if ( WireFormat.IsEndGroupTag( tag ) ) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 8: {
                        input.ReadInt32( ref MapTemplateId );
                        break;
                    }
                    case 18: {
                        input.ReadString(ref UiName);
                        break;
                    }
                }
            } // while
        }
        /// <summary>
        /// For example, MapTemplateId 5 with an empty UiName writes only the two bytes 0x08 0x05.
        /// </summary>
        public override void WriteTo( CodedOutputStream output ) {
            if ( MapTemplateId != 0 ) {
                output.WriteInt32( 1, MapTemplateId );
            }
            if ( UiName != "" ) {
                output.WriteString( 2, UiName );
            }
        }
        /// <summary>
        /// The checks must match WriteTo. With MapTemplateId 5 and an empty UiName this returns 2,
        /// one byte for the tag and one for the varint.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if ( MapTemplateId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 1, MapTemplateId );
            }
            if ( UiName != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 2, UiName );
            }
            return size;
        }
        /// <summary>
        /// Recomputed on each access.
        /// </summary>
        public override int SerializedSize {
            get  {
                return CalcSerializedSize();
            }
        }
    } // class CreateMapCommand
} // namespace Command
