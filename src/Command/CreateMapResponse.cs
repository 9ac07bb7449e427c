/*
 * Encodes the map creation result, which holds only a UI name at field 2. Field 1 is not defined,
 * and because UiName shares field number 2 with CreateMapCommand, bytes from a CreateMapCommand
 * parse here with the name kept and the template id skipped. ParseFrom fills a fresh instance via
 * MergeFrom. WriteTo and CalcSerializedSize omit the name when it is empty, so an empty response
 * is zero bytes.
 */
using System.IO;
using Google.ProtocolBuffers;
namespace Command {
    public sealed class CreateMapResponse : Google.ProtocolBuffers.Message {
        public string UiName = "";
        /// <summary>
        /// Finish is empty, so every creation path yields UiName as "".
        /// </summary>
        public CreateMapResponse() {}
        public static CreateMapResponse CreateInstance() {
            CreateMapResponse result = new CreateMapResponse();
            result.Finish();
            return result;
        }
        public static CreateMapResponse CreateEmpty() {
            return new CreateMapResponse();
        }
        public static CreateMapResponse DefaultInstance { get { return defaultInstance; } }
        /// <summary>
        /// This shared instance is mutable, so changing its UiName affects all users of
        /// DefaultInstance.
        /// </summary>
        private static readonly CreateMapResponse defaultInstance = new CreateMapResponse();
        public override void Init() {
        }
        public override void Finish() {
        }
        public static CreateMapResponse ParseFrom( byte[] data ) {
            CreateMapResponse result = CreateInstance();
            result.MergeFrom( data );
            return result;
        }
        public static CreateMapResponse ParseFrom( Stream input ) {
            CreateMapResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        public static CreateMapResponse ParseFrom( Google.ProtocolBuffers.CodedInputStream input ) {
            CreateMapResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        /// <summary>
        /// Only tag 18, which is (2 &lt;&lt; 3) | 2, is recognized. Any field-1 varint, for
        /// instance, goes to the default branch and is skipped.
        /// </summary>
        public override void MergeFrom( CodedInputStream input ) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch ( tag ) {
                    case 0: {
                        // Tag 0 is invalid on the wire and is reported as a protocol error.
                        throw InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if ( WireFormat.IsEndGroupTag( tag ) ) {
                            // Returning on an end-group tag lets this message be decoded as a
                            // nested group.
                            return;
                        }
                        input.SkipField();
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
        /// The name is written under field 2 to match the tag read by MergeFrom, and only when
        /// non-empty.
        /// </summary>
        public override void WriteTo( CodedOutputStream output ) {
            if ( UiName != "" ) {
                output.WriteString( 2, UiName );
            }
        }
        /// <summary>
        /// For a three-character ASCII name this is 1 tag byte + 1 length byte + 3 data bytes = 5,
        /// computed by ComputeStringSize.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if ( UiName != "" ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeStringSize( 2, UiName );
            }
            return size;
        }
        /// <summary>
        /// Not cached; recomputed each read.
        /// </summary>
        public override int SerializedSize {
            get  {
                return CalcSerializedSize();
            }
        }
    } // class CreateMapResponse
} // namespace Command
