/*
 * Encodes a look-at instruction for one figure: a figure id as field 1 and a setting as enum field
 * 2. The enum default ForceLook has value 0 and is never written. An id of 0 is also omitted, so a
 * default message encodes as zero bytes and decodes back to FigureId 0 with ForceLook. ParseFrom
 * fills a fresh instance with MergeFrom, and WriteTo and CalcSerializedSize apply the same
 * presence checks.
 */
using System.IO;
using Google.ProtocolBuffers;
namespace Command {
    public sealed class SetLookAtResponse : Google.ProtocolBuffers.Message {
        public static class Types {
            /// <summary>
            /// ForceLook = 0 is the value assumed when field 2 is absent, so only CancelForceLook
            /// ever appears on the wire.
            /// </summary>
            public enum LookAtSetting {
                ForceLook = 0, 
                CancelForceLook = 1, 
            }
        }
        public int FigureId = 0;
        public SetLookAtResponse.Types.LookAtSetting LookAtSetting = SetLookAtResponse.Types.LookAtSetting.ForceLook;
        public SetLookAtResponse() {}
        /// <summary>
        /// Finish has an empty body here, so CreateInstance and CreateEmpty give equal default
        /// instances.
        /// </summary>
        public static SetLookAtResponse CreateInstance() {
            SetLookAtResponse result = new SetLookAtResponse();
            result.Finish();
            return result;
        }
        public static SetLookAtResponse CreateEmpty() {
            return new SetLookAtResponse();
        }
        public static SetLookAtResponse DefaultInstance { get { return defaultInstance; } }
        /// <summary>
        /// The shared default instance is mutable through its public fields, so changes to it are
        /// seen by every caller of DefaultInstance.
        /// </summary>
        private static readonly SetLookAtResponse defaultInstance = new SetLookAtResponse();
        public override void Init() {
        }
        public override void Finish() {
        }
        public static SetLookAtResponse ParseFrom( byte[] data ) {
            SetLookAtResponse result = CreateInstance();
            result.MergeFrom( data );
            return result;
        }
        public static SetLookAtResponse ParseFrom( Stream input ) {
            SetLookAtResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        public static SetLookAtResponse ParseFrom( Google.ProtocolBuffers.CodedInputStream input ) {
            SetLookAtResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        /// <summary>
        /// 8 = (1 &lt;&lt; 3) | 0 is the id and 16 = (2 &lt;&lt; 3) | 0 is the setting, both
        /// varints. If a tag repeats, the last value wins, and unknown tags are skipped.
        /// </summary>
        public override void MergeFrom( CodedInputStream input ) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch ( tag ) {
                    case 0: {
                        // Tag 0 is not a legal key and aborts decoding with an exception.
                        throw InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if ( WireFormat.IsEndGroupTag( tag ) ) {
                            // Stops at an end-group tag so an enclosing group decoder can
                            // continue.
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 8: {
                        input.ReadInt32( ref FigureId );
                        break;
                    }
                    case 16: {
                        input.ReadEnum( ref LookAtSetting );
                        break;
                    }
                }
            } // while
        }
        /// <summary>
        /// For example, FigureId 3 with CancelForceLook writes 0x08 0x03 0x10 0x01, while FigureId
        /// 3 with ForceLook writes only 0x08 0x03.
        /// </summary>
        public override void WriteTo( CodedOutputStream output ) {
            if ( FigureId != 0 ) {
                output.WriteInt32( 1, FigureId );
            }
            if ( LookAtSetting != SetLookAtResponse.Types.LookAtSetting.ForceLook ) {
                output.WriteEnum( 2, (int) LookAtSetting, LookAtSetting );
            }
        }
        /// <summary>
        /// Uses the same conditions as WriteTo, so the FigureId 3 and CancelForceLook example
        /// yields 4.
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if ( FigureId != 0 ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size( 1, FigureId );
            }
            if ( LookAtSetting != SetLookAtResponse.Types.LookAtSetting.ForceLook ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize( 2, (int) LookAtSetting );
            }
            return size;
        }
        /// <summary>
        /// Recomputed on every access.
        /// </summary>
        public override int SerializedSize {
            get  {
                return CalcSerializedSize();
            }
        }
    } // class SetLookAtResponse
} // namespace Command
