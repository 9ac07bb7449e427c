/*
 * Defines the protocol buffer message classes for skill master data: status event codes, parameter
 * changes, scope patterns with their scope codes, and combat actions. Each class reads its fields
 * by wire tag in MergeFrom and writes only non-default fields in WriteTo. CalcSerializedSize adds
 * up the same fields under the same conditions. Each ParseFrom overload builds an instance through
 * CreateInstance and then merges input into it. CombatAction also has a post-load step: AfterLoad
 * calls LoadInit on each entry of G.CombatActions, which counts how many leading Action slots hold
 * entries.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using System.Linq;
using pb = global::Google.ProtocolBuffers;
using scg = global::System.Collections.Generic;
namespace Master {
  
  #region Messages
  /// <summary>
  /// Message that pairs one event condition type (field 1) with a list of nested SkillEventCode
  /// messages (field 2).
  /// </summary>
  public sealed class StatusEventCode : pb::Message {
    public StatusEventCode() { }
    /// <summary>
    /// One shared instance is returned by DefaultInstance to every caller; its fields are public
    /// and mutable, so writing to it changes it for all of them.
    /// </summary>
    private static readonly StatusEventCode defaultInstance = new StatusEventCode();
    
    /// <summary>
    /// WriteTo omits a field left at NoneEventCondType, so that value and an absent field read back
    /// the same way.
    /// </summary>
    public global::Game.EventCondType Type = Game.EventCondType.NoneEventCondType;
    public scg::List<global::Game.SkillEventCode> Codes = new scg::List<global::Game.SkillEventCode>();
    
    
    		/// <summary>
    		/// Runs Finish before returning. Finish is empty in every class here, so the result
    		/// currently matches CreateEmpty, but ParseFrom depends on this path rather than on
    		/// CreateEmpty.
    		/// </summary>
    		public static StatusEventCode CreateInstance() {
    			var code = new StatusEventCode();
    			code.Finish();
    			return code;
    		}
    
    		public static StatusEventCode CreateEmpty()
    		{
    		    return new StatusEventCode();
    		}
    		
    		public static StatusEventCode DefaultInstance {
    			get {return defaultInstance;}
    		}
    
    		
    		public override void Init() {
    		} 
    
    		
    		public override void Finish() {
    			
    		} 
    
    		/// <summary>
    		/// Builds a fresh instance and merges the whole buffer into it; malformed input
    		/// surfaces as an exception from MergeFrom.
    		/// </summary>
    		public static StatusEventCode ParseFrom(byte[] data) {
    			var code = CreateInstance();
    			code.MergeFrom(data);
    			return code;
    		}
    
    		public static StatusEventCode ParseFrom(global::System.IO.Stream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    
    		public static StatusEventCode ParseFrom(pb::CodedInputStream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    		
    		/// <summary>
    		/// Reads tags until the input is exhausted. Each tag is the field number shifted left
    		/// by three, OR'd with the wire type, so case 8 is field 1 as a varint (1&lt;&lt;3|0)
    		/// and case 18 is field 2 length-delimited (2&lt;&lt;3|2).
    		/// </summary>
    		public override void MergeFrom(pb::CodedInputStream input) {
    			uint tag = 0;
    			int field = 0;
    			while (input.ReadTag(ref tag)) {
    				// A zero tag has no valid field number, so it is rejected rather than skipped.
    				if (tag == 0) {
    					throw pb::InvalidProtocolBufferException.InvalidTag();
    				}
    				// An end-group tag ends this message's read and hands control back to the
    				// caller.
    				if (pb::WireFormat.IsEndGroupTag(tag)) {
    					return;
    				}
					
    				switch (tag) {
    				// Unknown tags have their value skipped, so data carrying extra fields still
    				// parses into the known ones.
    				default: {
    					if (pb::WireFormat.IsEndGroupTag(tag)) {
    						return;
    					}
    					input.SkipField();
    					break;
    				}
    				
    				 case 8:
    					{
    						 input.ReadEnum(ref Type); 
    						 break; 
    					}
    				 // The list is recreated if something set it to null; parsed SkillEventCode
    				 // elements are added to the existing list, so merging twice accumulates
    				 // entries rather than replacing them.
    				 case 18: {
                         		if (Codes == null) Codes = new scg::List<global::Game.SkillEventCode>();
                         		input.ReadMessageArray(tag, Codes, Game.SkillEventCode.CreateInstance);
                         		break;
                         	}
    				}
    			}
    		}
    		
    		/// <summary>
    		/// Writes fields in field-number order and skips default values; CalcSerializedSize
    		/// must stay in step with these conditions.
    		/// </summary>
    		public override void WriteTo(pb::CodedOutputStream output) {
    		    
    			if (Type != Game.EventCondType.NoneEventCondType) {
    				output.WriteEnum(1, (int)Type, Type);
    			}
    			if (Codes != null) {
    				output.WriteMessageArray(2, Codes);
    			}
    		}
    		
    		/// <summary>
    		/// Recomputed on every read; nothing is cached, so changes to the fields are always
    		/// reflected.
    		/// </summary>
    		public override int SerializedSize {
                get {
                    return CalcSerializedSize();
                }
            }
    		
            /// <summary>
            /// Mirrors WriteTo. Each list element is counted with its own tag and length prefix, so
            /// a list of three codes adds three ComputeMessageSize results.
            /// </summary>
            private int CalcSerializedSize()
    		{
    		    int size = 0;
    		    
    			    if (Type != Game.EventCondType.NoneEventCondType) {
    					size += pb::CodedOutputStream.ComputeEnumSize(1, (int)Type);
    				}
    				
    				if (Codes != null) {
    				    foreach (Game.SkillEventCode __i in Codes) {
    						size += pb::CodedOutputStream.ComputeMessageSize(2, __i);
    					}
    				}
    				
    		    return size;
    		}
    } // end class StatusEventCode
  
  /// <summary>
  /// Message describing one parameter change: a change type plus rate, amount, key, id, a one-only
  /// flag, a bool parameter and a skill element.
  /// </summary>
  public sealed class ChangeParam : pb::Message {
    public ChangeParam() { }
    private static readonly ChangeParam defaultInstance = new ChangeParam();
    
    public global::Game.ChangeParamType Type = Game.ChangeParamType.NoneChangeParamType;
    public float Rate = 0F;
    public int Amount = 0;
    /// <summary>
    /// Treats zero as unset: with Amount 0 and no argument it returns 1, with Amount 0 and argument
    /// 10 it returns 10, and with Amount 5 it returns 5. An explicit zero amount cannot be told
    /// apart from an absent one.
    /// </summary>
    public int AmountOrDefault(int value = 1) => Amount == default ? value : Amount;
    public string Key = "";
    public int Id = 0;
    public bool OnlyOne = false;
    public global::Game.BoolParam Flag = Game.BoolParam.NoneBoolParam;
    /// <summary>
    /// Defaults to SkillElement.All rather than to a None member; WriteTo omits All, so an absent
    /// field 8 reads back as All.
    /// </summary>
    public global::Game.SkillElement Elem = Game.SkillElement.All;
    
    
    		public static ChangeParam CreateInstance() {
    			var code = new ChangeParam();
    			code.Finish();
    			return code;
    		}
    
    		public static ChangeParam CreateEmpty()
    		{
    		    return new ChangeParam();
    		}
    		
    		public static ChangeParam DefaultInstance {
    			get {return defaultInstance;}
    		}
    
    		
    		public override void Init() {
    		} 
    
    		
    		public override void Finish() {
    			
    		} 
    
    		public static ChangeParam ParseFrom(byte[] data) {
    			var code = CreateInstance();
    			code.MergeFrom(data);
    			return code;
    		}
    
    		public static ChangeParam ParseFrom(global::System.IO.Stream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    
    		public static ChangeParam ParseFrom(pb::CodedInputStream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    		
    		/// <summary>
    		/// Scalar fields are overwritten in place, so when a field appears more than once the
    		/// last value read wins.
    		/// </summary>
    		public override void MergeFrom(pb::CodedInputStream input) {
    			uint tag = 0;
    			int field = 0;
    			while (input.ReadTag(ref tag)) {
    				if (tag == 0) {
    					throw pb::InvalidProtocolBufferException.InvalidTag();
    				}
    				if (pb::WireFormat.IsEndGroupTag(tag)) {
    					return;
    				}
					
    				switch (tag) {
    				default: {
    					if (pb::WireFormat.IsEndGroupTag(tag)) {
    						return;
    					}
    					input.SkipField();
    					break;
    				}
    				
    				 case 8:
    					{
    						 input.ReadEnum(ref Type); 
    						 break; 
    					}
    				 // Field 2 is a float, so it arrives as wire type 5 (fixed 32-bit): 2<<3|5
    				 // gives 21.
    				 case 21: {
                         		input.ReadFloat(ref Rate);
                         		break;
                         	}
    				 case 24:
    					{
    						 input.ReadInt32(ref Amount); 
    						 break; 
    					}
    				 // Field 4 is a string, so it is length-delimited: 4<<3|2 gives 34.
    				 case 34: {
                         		input.ReadString(ref Key);
                         		break;
                         	}
    				 case 40:
    					{
    						 input.ReadInt32(ref Id); 
    						 break; 
    					}
    				 case 48: {
                         		input.ReadBool(ref OnlyOne);
                         		break;
                         	}
    				 case 56: {
                         		input.ReadEnum(ref Flag);
                         		break;
                         	}
    				 case 64: {
                         		input.ReadEnum(ref Elem);
                         		break;
                         	}
    				}
    			}
    		}
    		
    		public override void WriteTo(pb::CodedOutputStream output) {
    		    
    			if (Type != Game.ChangeParamType.NoneChangeParamType) {
    				output.WriteEnum(1, (int)Type, Type);
    			}
    			// Negative zero compares equal to 0.0f, so it is not written either and reads back
    			// as positive zero.
    			if (Rate != 0.0f) {
    				output.WriteFloat(2, Rate);
    			}
    			if (Amount != 0) {
    				output.WriteInt32(3, Amount);
    			}
    			// An empty Key is omitted, and Key starts as empty, so an unset key and an empty
    			// key serialize identically.
    			if (Key != "") {
    				output.WriteString(4, Key);
    			}
    			if (Id != 0) {
    				output.WriteInt32(5, Id);
    			}
    			// Only true is written; false is the default and is left out.
    			if (OnlyOne != false) {
    				output.WriteBool(6, OnlyOne);
    			}
    			if (Flag != Game.BoolParam.NoneBoolParam) {
    				output.WriteEnum(7, (int)Flag, Flag);
    			}
    			if (Elem != Game.SkillElement.All) {
    				output.WriteEnum(8, (int)Elem, Elem);
    			}
    		}
    		
    		public override int SerializedSize {
                get {
                    return CalcSerializedSize();
                }
            }
    		
            /// <summary>
            /// Uses the same default checks as WriteTo field by field; a float always costs its tag
            /// plus four bytes, whatever its value.
            /// </summary>
            private int CalcSerializedSize()
    		{
    		    int size = 0;
    		    
    			    if (Type != Game.ChangeParamType.NoneChangeParamType) {
    					size += pb::CodedOutputStream.ComputeEnumSize(1, (int)Type);
    				}
    				
    			    if (Rate != 0.0f) {
    					size += pb::CodedOutputStream.ComputeFloatSize(2, Rate);
    				}
    				
    			    if (Amount != 0) {
    					size += pb::CodedOutputStream.ComputeInt32Size(3, Amount);
    				}
    				
    			    if (Key != "") {
    					size += pb::CodedOutputStream.ComputeStringSize(4, Key);
    				}
    				
    			    if (Id != 0) {
    					size += pb::CodedOutputStream.ComputeInt32Size(5, Id);
    				}
    				
    			    if (OnlyOne != false) {
    					size += pb::CodedOutputStream.ComputeBoolSize(6, OnlyOne);
    				}
    				
    			    if (Flag != Game.BoolParam.NoneBoolParam) {
    					size += pb::CodedOutputStream.ComputeEnumSize(7, (int)Flag);
    				}
    				
    			    if (Elem != Game.SkillElement.All) {
    					size += pb::CodedOutputStream.ComputeEnumSize(8, (int)Elem);
    				}
    				
    		    return size;
    		}
    } // end class ChangeParam
  
  /// <summary>
  /// Message that groups three lists of ScopeCode under one string Id, in fields 2, 3 and 4.
  /// </summary>
  public sealed class ScopePattern : pb::Message {
    public ScopePattern() { }
    private static readonly ScopePattern defaultInstance = new ScopePattern();
    
    public string Id = "";
    /// <summary>
    /// Each of the three lists is kept separate on the wire by its own field number; nothing here
    /// merges or orders them.
    /// </summary>
    public scg::List<ScopeCode> ScopeCode1 = new scg::List<ScopeCode>();
    public scg::List<ScopeCode> ScopeCode2 = new scg::List<ScopeCode>();
    public scg::List<ScopeCode> ScopeCode3 = new scg::List<ScopeCode>();
    
    
    		public static ScopePattern CreateInstance() {
    			var code = new ScopePattern();
    			code.Finish();
    			return code;
    		}
    
    		public static ScopePattern CreateEmpty()
    		{
    		    return new ScopePattern();
    		}
    		
    		public static ScopePattern DefaultInstance {
    			get {return defaultInstance;}
    		}
    
    		
    		public override void Init() {
    		} 
    
    		
    		public override void Finish() {
    			
    		} 
    
    		public static ScopePattern ParseFrom(byte[] data) {
    			var code = CreateInstance();
    			code.MergeFrom(data);
    			return code;
    		}
    
    		public static ScopePattern ParseFrom(global::System.IO.Stream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    
    		public static ScopePattern ParseFrom(pb::CodedInputStream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    		
    		/// <summary>
    		/// Cases 18, 26 and 34 are fields 2, 3 and 4, each length-delimited, and each routes
    		/// its elements into its own list.
    		/// </summary>
    		public override void MergeFrom(pb::CodedInputStream input) {
    			uint tag = 0;
    			int field = 0;
    			while (input.ReadTag(ref tag)) {
    				if (tag == 0) {
    					throw pb::InvalidProtocolBufferException.InvalidTag();
    				}
    				if (pb::WireFormat.IsEndGroupTag(tag)) {
    					return;
    				}
					
    				switch (tag) {
    				default: {
    					if (pb::WireFormat.IsEndGroupTag(tag)) {
    						return;
    					}
    					input.SkipField();
    					break;
    				}
    				
    				 case 10: {
                         		input.ReadString(ref Id);
                         		break;
                         	}
    				 case 18: {
                         		// The null guard rebuilds a list that something cleared to null,
                         		// so parsing never throws on a null list.
                         		if (ScopeCode1 == null) ScopeCode1 = new scg::List<ScopeCode>();
                         		input.ReadMessageArray(tag, ScopeCode1, ScopeCode.CreateInstance);
                         		break;
                         	}
    				 case 26: {
                         		if (ScopeCode2 == null) ScopeCode2 = new scg::List<ScopeCode>();
                         		input.ReadMessageArray(tag, ScopeCode2, ScopeCode.CreateInstance);
                         		break;
                         	}
    				 case 34: {
                         		if (ScopeCode3 == null) ScopeCode3 = new scg::List<ScopeCode>();
                         		input.ReadMessageArray(tag, ScopeCode3, ScopeCode.CreateInstance);
                         		break;
                         	}
    				}
    			}
    		}
    		
    		/// <summary>
    		/// Writes Id only when non-empty, then each non-null list under its own field number.
    		/// </summary>
    		public override void WriteTo(pb::CodedOutputStream output) {
    		    
    			if (Id != "") {
    				output.WriteString(1, Id);
    			}
    			if (ScopeCode1 != null) {
    				output.WriteMessageArray(2, ScopeCode1);
    			}
    			if (ScopeCode2 != null) {
    				output.WriteMessageArray(3, ScopeCode2);
    			}
    			if (ScopeCode3 != null) {
    				output.WriteMessageArray(4, ScopeCode3);
    			}
    		}
    		
    		public override int SerializedSize {
                get {
                    return CalcSerializedSize();
                }
            }
    		
            /// <summary>
            /// Each element of each list is counted separately under its field number, so two codes
            /// in ScopeCode1 and one in ScopeCode3 add three message sizes.
            /// </summary>
            private int CalcSerializedSize()
    		{
    		    int size = 0;
    		    
    			    if (Id != "") {
    					size += pb::CodedOutputStream.ComputeStringSize(1, Id);
    				}
    				
    				if (ScopeCode1 != null) {
    				    foreach (ScopeCode __i in ScopeCode1) {
    						size += pb::CodedOutputStream.ComputeMessageSize(2, __i);
    					}
    				}
    				
    				if (ScopeCode2 != null) {
    				    foreach (ScopeCode __i in ScopeCode2) {
    						size += pb::CodedOutputStream.ComputeMessageSize(3, __i);
    					}
    				}
    				
    				if (ScopeCode3 != null) {
    				    foreach (ScopeCode __i in ScopeCode3) {
    						size += pb::CodedOutputStream.ComputeMessageSize(4, __i);
    					}
    				}
    				
    		    return size;
    		}
    } // end class ScopePattern
  
  /// <summary>
  /// Message describing one scope code: a type, lists of figure types, figure parameter ids, scope
  /// types, status strings and directions, plus a flag and an integer id.
  /// </summary>
  public sealed class ScopeCode : pb::Message {
    public ScopeCode() { }
    private static readonly ScopeCode defaultInstance = new ScopeCode();
    
    public global::Game.ScopeCodeType Type = Game.ScopeCodeType.NoneScopeCodeType;
    public scg::List<global::Game.FigureType> FigureType = new scg::List<global::Game.FigureType>();
    public scg::List<string> FigureParamId = new scg::List<string>();
    public scg::List<global::Game.ScopeType> Scope = new scg::List<global::Game.ScopeType>();
    public scg::List<string> Status = new scg::List<string>();
    public scg::List<global::Game.Directions> Direction = new scg::List<global::Game.Directions>();
    public global::Game.BoolParam Flag = Game.BoolParam.NoneBoolParam;
    public int Id = 0;
    
    
    		public static ScopeCode CreateInstance() {
    			var code = new ScopeCode();
    			code.Finish();
    			return code;
    		}
    
    		public static ScopeCode CreateEmpty()
    		{
    		    return new ScopeCode();
    		}
    		
    		public static ScopeCode DefaultInstance {
    			get {return defaultInstance;}
    		}
    
    		
    		public override void Init() {
    		} 
    
    		
    		public override void Finish() {
    			
    		} 
    
    		public static ScopeCode ParseFrom(byte[] data) {
    			var code = CreateInstance();
    			code.MergeFrom(data);
    			return code;
    		}
    
    		public static ScopeCode ParseFrom(global::System.IO.Stream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    
    		public static ScopeCode ParseFrom(pb::CodedInputStream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    		
    		public override void MergeFrom(pb::CodedInputStream input) {
    			uint tag = 0;
    			int field = 0;
    			while (input.ReadTag(ref tag)) {
    				if (tag == 0) {
    					throw pb::InvalidProtocolBufferException.InvalidTag();
    				}
    				if (pb::WireFormat.IsEndGroupTag(tag)) {
    					return;
    				}
					
    				// The repeated enum fields each accept two tags, one per wire type: a single
    				// varint value, or a packed length-delimited block.
    				switch (tag) {
    				default: {
    					if (pb::WireFormat.IsEndGroupTag(tag)) {
    						return;
    					}
    					input.SkipField();
    					break;
    				}
    				
    				 case 8:
    					{
    						 input.ReadEnum(ref Type); 
    						 break; 
    					}
    				 // Field 2 arrives as 16 (2<<3|0) when sent one value per tag, or as 18
    				 // (2<<3|2) when sent packed; both cases feed the same list.
    				 case 16:
    				 case 18: {
                         		if (FigureType == null) FigureType = new scg::List<global::Game.FigureType>();
                         		input.ReadEnumArray(tag, FigureType);
                         		break;
                         	}
    				 // Repeated strings have only a length-delimited form, so FigureParamId takes
    				 // just tag 26 (3<<3|2).
    				 case 26: {
                         		if (FigureParamId == null) FigureParamId = new scg::List<string>();
                         		input.ReadStringArray(tag, FigureParamId);
                         		break;
                         	}
    				 // Scope uses 32 for unpacked values and 34 for packed values of field 4.
    				 case 32:
    				 case 34: {
                         		if (Scope == null) Scope = new scg::List<global::Game.ScopeType>();
                         		input.ReadEnumArray(tag, Scope);
                         		break;
                         	}
    				 case 42: {
                         		if (Status == null) Status = new scg::List<string>();
                         		input.ReadStringArray(tag, Status);
                         		break;
                         	}
    				 // Direction uses 48 for unpacked values and 50 for packed values of field 6.
    				 case 48:
    				 case 50: {
                         		if (Direction == null) Direction = new scg::List<global::Game.Directions>();
                         		input.ReadEnumArray(tag, Direction);
                         		break;
                         	}
    				 case 56: {
                         		input.ReadEnum(ref Flag);
                         		break;
                         	}
    				 case 64:
    					{
    						 input.ReadInt32(ref Id); 
    						 break; 
    					}
    				}
    			}
    		}
    		
    		/// <summary>
    		/// Enum lists are written through ProtocolBuffersPatch.WriteEnumArray, while string
    		/// lists use the stream's WriteStringArray.
    		/// </summary>
    		public override void WriteTo(pb::CodedOutputStream output) {
    		    
    			if (Type != Game.ScopeCodeType.NoneScopeCodeType) {
    				output.WriteEnum(1, (int)Type, Type);
    			}
    			if (FigureType != null) {
    				ProtocolBuffersPatch.WriteEnumArray(output, 2, FigureType);
    			}
    			if (FigureParamId != null) {
    				output.WriteStringArray(3, FigureParamId);
    			}
    			if (Scope != null) {
    				ProtocolBuffersPatch.WriteEnumArray(output, 4, Scope);
    			}
    			if (Status != null) {
    				output.WriteStringArray(5, Status);
    			}
    			if (Direction != null) {
    				ProtocolBuffersPatch.WriteEnumArray(output, 6, Direction);
    			}
    			if (Flag != Game.BoolParam.NoneBoolParam) {
    				output.WriteEnum(7, (int)Flag, Flag);
    			}
    			if (Id != 0) {
    				output.WriteInt32(8, Id);
    			}
    		}
    		
    		public override int SerializedSize {
                get {
                    return CalcSerializedSize();
                }
            }
    		
            /// <summary>
            /// Enum list elements are sized one by one with their own tag, as unpacked varints; the
            /// string lists are counted the same way under fields 3 and 5.
            /// </summary>
            private int CalcSerializedSize()
    		{
    		    int size = 0;
    		    
    			    if (Type != Game.ScopeCodeType.NoneScopeCodeType) {
    					size += pb::CodedOutputStream.ComputeEnumSize(1, (int)Type);
    				}
    				
    				if (FigureType != null) {
    				    foreach (global::Game.FigureType __i in FigureType) {
    						size += pb::CodedOutputStream.ComputeEnumSize(2, (int)__i);
    					}
    				}
    				
    				if (FigureParamId != null) {
    				    foreach (string __i in FigureParamId) {
    						size += pb::CodedOutputStream.ComputeStringSize(3, __i);
    					}
    				}
    				
    				if (Scope != null) {
    				    foreach (global::Game.ScopeType __i in Scope) {
    						size += pb::CodedOutputStream.ComputeEnumSize(4, (int)__i);
    					}
    				}
    				
    				if (Status != null) {
    				    foreach (string __i in Status) {
    						size += pb::CodedOutputStream.ComputeStringSize(5, __i);
    					}
    				}
    				
    				if (Direction != null) {
    				    foreach (global::Game.Directions __i in Direction) {
    						size += pb::CodedOutputStream.ComputeEnumSize(6, (int)__i);
    					}
    				}
    				
    			    if (Flag != Game.BoolParam.NoneBoolParam) {
    					size += pb::CodedOutputStream.ComputeEnumSize(7, (int)Flag);
    				}
    				
    			    if (Id != 0) {
    					size += pb::CodedOutputStream.ComputeInt32Size(8, Id);
    				}
    				
    		    return size;
    		}
    } // end class ScopeCode
  
  /// <summary>
  /// Message for one combat action: identity and input fields, a shared CommonAction list and up to
  /// five ordered Action lists, with a chain count derived after loading.
  /// </summary>
  public sealed class CombatAction : pb::Message {
    public CombatAction() { }
    private static readonly CombatAction defaultInstance = new CombatAction();
    
    #region ChainAction
    /// <summary>
    /// Calls LoadInit on each entry of G.CombatActions. Run it once, after that collection has been
    /// filled, because each call adds to ChainActionCount.
    /// </summary>
    public static void AfterLoad()
    {
    	foreach (var combatAction in global::Game.G.CombatActions)
    	{
    		combatAction.LoadInit();
    	}
    }
    /// <summary>
    /// Matches the five Action lists that GetActions can return; raising it without adding a case
    /// there makes LoadInit throw.
    /// </summary>
    public const int MaxChainAction = 5;
    /// <summary>
    /// Set only by LoadInit. It stays at zero until LoadInit runs, and it is never reset, so every
    /// further call adds to it.
    /// </summary>
    public int ChainActionCount { get; private set; }
    /// <summary>
    /// Counts consecutive filled slots from Action1. If Action1 and Action2 have entries and
    /// Action3 is empty, the loop returns at index 2 and the count is 2, even if Action4 is filled.
    /// </summary>
    public void LoadInit()
    {
    	var maxAction = MaxChainAction;
    	for (var i = 0; i < maxAction; i++)
    	{
    		var actions = GetActions(i);
    		// Empty or null strings are filtered out first, so a slot holding only blank entries
    		// ends the chain just like an empty list.
    		if (actions.Where(v => string.IsNullOrEmpty(v) == false).Valid() == false)
    			return;
    		ChainActionCount++;
    	}
    }
    /// <summary>
    /// Maps 0 to 4 onto Action1 to Action5 and returns the list itself rather than a copy, so
    /// changes made by callers affect this action. Any other index throws IndexOutOfRangeException.
    /// </summary>
    public scg::List<string> GetActions(int index)
    {
    	return index switch
    	{
    		0 => Action1,
    		1 => Action2,
    		2 => Action3,
    		3 => Action4,
    		4 => Action5,
    		_ => throw new global::System.IndexOutOfRangeException()
    	};
    }
    #endregion
    
    public string Id = "";
    public string ActionKey = "";
    /// <summary>
    /// Input defaults to NoneActionInputType and Dir defaults to Directions.Center; WriteTo omits
    /// both at those values.
    /// </summary>
    public global::Game.ActionInputType Input = Game.ActionInputType.NoneActionInputType;
    public global::Game.Directions Dir = Game.Directions.Center;
    public int Priority = 0;
    public bool Inherit = false;
    /// <summary>
    /// CommonAction is stored apart from the numbered slots, and LoadInit does not count it.
    /// </summary>
    public scg::List<string> CommonAction = new scg::List<string>();
    public scg::List<string> Action1 = new scg::List<string>();
    public scg::List<string> Action2 = new scg::List<string>();
    public scg::List<string> Action3 = new scg::List<string>();
    public scg::List<string> Action4 = new scg::List<string>();
    public scg::List<string> Action5 = new scg::List<string>();
    
    
    		public static CombatAction CreateInstance() {
    			var code = new CombatAction();
    			code.Finish();
    			return code;
    		}
    
    		public static CombatAction CreateEmpty()
    		{
    		    return new CombatAction();
    		}
    		
    		public static CombatAction DefaultInstance {
    			get {return defaultInstance;}
    		}
    
    		
    		public override void Init() {
    		} 
    
    		
    		public override void Finish() {
    			
    		} 
    
    		public static CombatAction ParseFrom(byte[] data) {
    			var code = CreateInstance();
    			code.MergeFrom(data);
    			return code;
    		}
    
    		public static CombatAction ParseFrom(global::System.IO.Stream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    
    		public static CombatAction ParseFrom(pb::CodedInputStream input) {
    			var code = CreateInstance();
    			code.MergeFrom(input);
    			return code;
    		}
    		
    		/// <summary>
    		/// Tags 10 and 18 are string fields 1 and 2; 24, 32, 40 and 48 are varint fields 3 to
    		/// 6; 58 to 98 step by eight through the length-delimited string lists in fields 7 to
    		/// 12.
    		/// </summary>
    		public override void MergeFrom(pb::CodedInputStream input) {
    			uint tag = 0;
    			int field = 0;
    			while (input.ReadTag(ref tag)) {
    				if (tag == 0) {
    					throw pb::InvalidProtocolBufferException.InvalidTag();
    				}
    				if (pb::WireFormat.IsEndGroupTag(tag)) {
    					return;
    				}
					
    				switch (tag) {
    				default: {
    					if (pb::WireFormat.IsEndGroupTag(tag)) {
    						return;
    					}
    					input.SkipField();
    					break;
    				}
    				
    				 case 10: {
                         		input.ReadString(ref Id);
                         		break;
                         	}
    				 case 18: {
                         		input.ReadString(ref ActionKey);
                         		break;
                         	}
    				 case 24:
    					{
    						 input.ReadEnum(ref Input); 
    						 break; 
    					}
    				 case 32:
    					{
    						 input.ReadEnum(ref Dir); 
    						 break; 
    					}
    				 case 40:
    					{
    						 input.ReadInt32(ref Priority); 
    						 break; 
    					}
    				 case 48: {
                         		input.ReadBool(ref Inherit);
                         		break;
                         	}
    				 // Field 7 length-delimited: 7<<3|2 gives 58. Each string read is added to the
    				 // existing list, so strings from a repeated merge accumulate.
    				 case 58: {
                         		if (CommonAction == null) CommonAction = new scg::List<string>();
                         		input.ReadStringArray(tag, CommonAction);
                         		break;
                         	}
    				 // Action1 through Action5 occupy fields 8 to 12, so their tags are 66, 74,
    				 // 82, 90 and 98.
    				 case 66: {
                         		if (Action1 == null) Action1 = new scg::List<string>();
                         		input.ReadStringArray(tag, Action1);
                         		break;
                         	}
    				 case 74: {
                         		if (Action2 == null) Action2 = new scg::List<string>();
                         		input.ReadStringArray(tag, Action2);
                         		break;
                         	}
    				 case 82: {
                         		if (Action3 == null) Action3 = new scg::List<string>();
                         		input.ReadStringArray(tag, Action3);
                         		break;
                         	}
    				 case 90: {
                         		if (Action4 == null) Action4 = new scg::List<string>();
                         		input.ReadStringArray(tag, Action4);
                         		break;
                         	}
    				 case 98: {
                         		if (Action5 == null) Action5 = new scg::List<string>();
                         		input.ReadStringArray(tag, Action5);
                         		break;
                         	}
    				}
    			}
    		}
    		
    		/// <summary>
    		/// Writes scalar fields only when they differ from their defaults, then each non-null
    		/// string list under fields 7 to 12.
    		/// </summary>
    		public override void WriteTo(pb::CodedOutputStream output) {
    		    
    			if (Id != "") {
    				output.WriteString(1, Id);
    			}
    			if (ActionKey != "") {
    				output.WriteString(2, ActionKey);
    			}
    			if (Input != Game.ActionInputType.NoneActionInputType) {
    				output.WriteEnum(3, (int)Input, Input);
    			}
    			if (Dir != Game.Directions.Center) {
    				output.WriteEnum(4, (int)Dir, Dir);
    			}
    			// A zero Priority is omitted and reads back as zero, the same as an absent field.
    			if (Priority != 0) {
    				output.WriteInt32(5, Priority);
    			}
    			if (Inherit != false) {
    				output.WriteBool(6, Inherit);
    			}
    			if (CommonAction != null) {
    				output.WriteStringArray(7, CommonAction);
    			}
    			if (Action1 != null) {
    				output.WriteStringArray(8, Action1);
    			}
    			if (Action2 != null) {
    				output.WriteStringArray(9, Action2);
    			}
    			if (Action3 != null) {
    				output.WriteStringArray(10, Action3);
    			}
    			if (Action4 != null) {
    				output.WriteStringArray(11, Action4);
    			}
    			if (Action5 != null) {
    				output.WriteStringArray(12, Action5);
    			}
    		}
    		
    		public override int SerializedSize {
                get {
                    return CalcSerializedSize();
                }
            }
    		
            /// <summary>
            /// Mirrors WriteTo. Every string in each list is sized with its own tag and length
            /// prefix under that list's field number.
            /// </summary>
            private int CalcSerializedSize()
    		{
    		    int size = 0;
    		    
    			    if (Id != "") {
    					size += pb::CodedOutputStream.ComputeStringSize(1, Id);
    				}
    				
    			    if (ActionKey != "") {
    					size += pb::CodedOutputStream.ComputeStringSize(2, ActionKey);
    				}
    				
    			    if (Input != Game.ActionInputType.NoneActionInputType) {
    					size += pb::CodedOutputStream.ComputeEnumSize(3, (int)Input);
    				}
    				
    			    if (Dir != Game.Directions.Center) {
    					size += pb::CodedOutputStream.ComputeEnumSize(4, (int)Dir);
    				}
    				
    			    if (Priority != 0) {
    					size += pb::CodedOutputStream.ComputeInt32Size(5, Priority);
    				}
    				
    			    if (Inherit != false) {
    					size += pb::CodedOutputStream.ComputeBoolSize(6, Inherit);
    				}
    				
    				// CommonAction is sized under field 7, matching the number WriteTo uses for
    				// it.
    				if (CommonAction != null) {
    				    foreach (string __i in CommonAction) {
    						size += pb::CodedOutputStream.ComputeStringSize(7, __i);
    					}
    				}
    				
    				if (Action1 != null) {
    				    foreach (string __i in Action1) {
    						size += pb::CodedOutputStream.ComputeStringSize(8, __i);
    					}
    				}
    				
    				if (Action2 != null) {
    				    foreach (string __i in Action2) {
    						size += pb::CodedOutputStream.ComputeStringSize(9, __i);
    					}
    				}
    				
    				if (Action3 != null) {
    				    foreach (string __i in Action3) {
    						size += pb::CodedOutputStream.ComputeStringSize(10, __i);
    					}
    				}
    				
    				if (Action4 != null) {
    				    foreach (string __i in Action4) {
    						size += pb::CodedOutputStream.ComputeStringSize(11, __i);
    					}
    				}
    				
    				if (Action5 != null) {
    				    foreach (string __i in Action5) {
    						size += pb::CodedOutputStream.ComputeStringSize(12, __i);
    					}
    				}
    				
    		    return size;
    		}
    } // end class CombatAction
  #endregion
}

#endregion Designer generated code
