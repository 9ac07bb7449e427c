/*
 * Describes an overlay fade as a protocol buffer message with three fields: a color sub-message, a
 * fade direction and a float Second. ParseFrom fills a fresh instance through MergeFrom, while
 * WriteTo and CalcSerializedSize share presence checks. FadeIn has wire value 0 and acts as the
 * default, so it is never written. A parsed message without field 2 therefore reads as FadeIn.
 * Color is written whenever it is non-null.
 */
using System;
using System.IO;
using Google.ProtocolBuffers;
namespace Command {
    public sealed class OverlayViewFadeResponse : Google.ProtocolBuffers.Message {
        public static class Types {
            /// <summary>
            /// The values are the integers sent on the wire. FadeIn = 0 doubles as the "absent"
            /// value, so adding a new member must not reuse 0.
            /// </summary>
            public enum FadeType {
                FadeIn = 0, 
                FadeOut = 1, 
            }
        }
        /// <summary>
        /// Color starts as an empty instance, so field 1 is written even when untouched. MergeFrom
        /// merges incoming color data into this object.
        /// </summary>
        public Game.QuabetroColor Color = new Game.QuabetroColor();
        public OverlayViewFadeResponse.Types.FadeType Type = OverlayViewFadeResponse.Types.FadeType.FadeIn;
        public float Second = 0F;
        public OverlayViewFadeResponse() {}
        /// <summary>
        /// Finish is empty in this class, so this differs from CreateEmpty only by that call.
        /// </summary>
        public static OverlayViewFadeResponse CreateInstance() {
            OverlayViewFadeResponse result = new OverlayViewFadeResponse();
            result.Finish();
            return result;
        }
        public static OverlayViewFadeResponse CreateEmpty() {
            return new OverlayViewFadeResponse();
        }
        public static OverlayViewFadeResponse DefaultInstance { get { return defaultInstance; } }
        /// <summary>
        /// This single shared instance has mutable public fields, so changes to it are seen by
        /// every DefaultInstance caller.
        /// </summary>
        private static readonly OverlayViewFadeResponse defaultInstance = new OverlayViewFadeResponse();
        public override void Init() {
        }
        public override void Finish() {
        }
        public static OverlayViewFadeResponse ParseFrom( byte[] data ) {
            OverlayViewFadeResponse result = CreateInstance();
            result.MergeFrom( data );
            return result;
        }
        public static OverlayViewFadeResponse ParseFrom( Stream input ) {
            OverlayViewFadeResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        public static OverlayViewFadeResponse ParseFrom( Google.ProtocolBuffers.CodedInputStream input ) {
            OverlayViewFadeResponse result = CreateInstance();
            result.MergeFrom( input );
            return result;
        }
        /// <summary>
        /// 10 = (1 &lt;&lt; 3) | 2 is the color sub-message, 16 = (2 &lt;&lt; 3) | 0 is the enum
        /// varint, and 29 = (3 &lt;&lt; 3) | 5 is the fixed32 float. Other tags are skipped and tag
        /// 0 throws.
        /// </summary>
        public override void MergeFrom( CodedInputStream input ) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch ( tag ) {
                    case 0: {
                        throw InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if ( WireFormat.IsEndGroupTag( tag ) ) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 10: {
                        // ReadMessage fills the existing Color object, so Color must be non-null
                        // when tag 10 is read.
                        input.ReadMessage( Color );
                        break;
                    }
                    case 16: {
                        input.ReadEnum( ref Type );
                        break;
                    }
                    case 29: {
                        input.ReadFloat( ref Second );
                        break;
                    }
                }
            } // while
        }
        public override void WriteTo( CodedOutputStream output ) {
            if ( Color != null ) {
                output.WriteMessage( 1, Color );
            }
            // Only FadeOut, or an integer cast to FadeType other than 0, is written. FadeIn is
            // left for the reader's default.
            if ( Type != OverlayViewFadeResponse.Types.FadeType.FadeIn ) {
                output.WriteEnum( 2, (int) Type, Type );
            }
            // -0F equals 0F and is not written, while NaN is unequal to 0F and is written as a
            // four-byte float.
            if ( Second != 0F ) {
                output.WriteFloat( 3, Second );
            }
        }
        /// <summary>
        /// Mirrors WriteTo. With the default Color, FadeOut and Second 0.5F, the result is the
        /// color sub-message size, plus 2 for the enum (tag and value), plus 5 for the float (tag
        /// and four bytes).
        /// </summary>
        private int CalcSerializedSize() {
            int size = 0;
            if ( Color != null ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize( 1, Color );
            }
            if ( Type != OverlayViewFadeResponse.Types.FadeType.FadeIn ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize( 2, (int) Type );
            }
            if ( Second != 0F ) {
                size += Google.ProtocolBuffers.CodedOutputStream.ComputeFloatSize( 3, Second );
            }
            return size;
        }
        /// <summary>
        /// Computed fresh on each read.
        /// </summary>
        public override int SerializedSize {
            get  {
                return CalcSerializedSize();
            }
        }
    } // class OverlayViewFadeResponse
} // namespace Command
