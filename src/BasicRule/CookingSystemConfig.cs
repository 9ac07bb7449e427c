/*
 * Defines a protocol-buffer message of cooking settings, two nested messages (SelectStep and
 * PreferenceEmoticon) and the StepType enum. Each message class fills its public fields from a
 * CodedInputStream in MergeFrom, writes only non-default fields in WriteTo, and reports the same
 * byte count through SerializedSize. The outer message keeps repeated SelectStep and
 * PreferenceEmoticon entries, and MergeFrom builds each one with that nested type's
 * CreateInstance. GetPreferenceValueEmoticon is the one lookup over parsed data: it maps a
 * preference score to an emoticon key by scanning PreferenceEmoticonList in stored order.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.ProtocolBuffers;
using pbc = global::Google.ProtocolBuffers.Collections;
using pbd = global::Google.ProtocolBuffers.Descriptors;
using scg = global::System.Collections.Generic;
namespace BasicRule {
  #region Messages

  public sealed class CookingSystemConfig : pb::Message {
    /// <summary>
    /// One shared instance for the whole process; its fields are public and mutable, so a write
    /// through DefaultInstance is seen by every caller that reads it.
    /// </summary>
    private static readonly CookingSystemConfig defaultInstance = new CookingSystemConfig();

    #region Nested types
    /// <summary>
    /// Holds the nested message and enum types that the outer message's fields refer to, such as
    /// Types.SelectStep in the SelectStep list.
    /// </summary>
    public static class Types {
      /// <summary>
      /// One entry of the outer message's repeated field 1, with three scalar fields numbered 1 to
      /// 3 on the wire.
      /// </summary>
      public sealed class SelectStep : pb::Message {
        private static readonly SelectStep defaultInstance = new SelectStep();

        /// <summary>
        /// The initial values below match the wire defaults, so a field left at its initial value
        /// is neither written nor counted in the size.
        /// </summary>
        public Types.StepType StepType = Types.StepType.Element;
        public Master.CookingElement.Types.Type ElementType = Master.CookingElement.Types.Type.MainIngredient;
        public bool CanBack = false;
        

        public SelectStep() {
        }

        /// <summary>
        /// Calls Finish after construction, while CreateEmpty does not; because Finish is empty,
        /// both currently return the same state. MergeFrom in the outer message passes this method
        /// as the factory for list entries.
        /// </summary>
        public static SelectStep CreateInstance() {
            SelectStep result = new SelectStep();
            result.Finish();
            return result;
        }

        public static SelectStep CreateEmpty() {
            return new SelectStep();
        }

        /// <summary>
        /// Returns the shared static instance rather than a new object.
        /// </summary>
        public static SelectStep DefaultInstance {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Empty hook required by the base class; nothing in this class calls it.
        /// </summary>
        public override void Init() {
        }

        public override void Finish() {
        }

        /// <summary>
        /// Each ParseFrom overload starts from CreateInstance and hands the input to a MergeFrom
        /// overload, so fields absent from the input keep their defaults.
        /// </summary>
        public static SelectStep ParseFrom(byte[] data) {
            SelectStep result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static SelectStep ParseFrom(global::System.IO.Stream input) {
            SelectStep result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static SelectStep ParseFrom(pb::CodedInputStream input) {
            SelectStep result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Each tag is the field number shifted left by three, OR'd with the wire type: 8 is field
        /// 1 as a varint, 16 is field 2 and 24 is field 3. The loop ends when ReadTag returns
        /// false.
        /// </summary>
        public override void MergeFrom( pb::CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch(tag) {
                    case 0: {
                        // A tag of zero would mean field number 0, which the wire format never
                        // uses, so it is treated as corrupt input.
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        // An end-group tag ends this message inside an enclosing group, so parsing
                        // returns without consuming more.
                        if (pb::WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        // Unknown or mismatched tags are skipped and nothing keeps them, so
                        // WriteTo will not send them out again.
                        input.SkipField();
                        break;
                    }
                    case 8:
                        {
                        // The enum is read as a varint, so a value written as 1 becomes
                        // StepType.Dish.
                        input.ReadEnum(ref StepType);
                            break;
                        }
                        case 16:
                        {
                        input.ReadEnum(ref ElementType);
                            break;
                        }
                        case 24:
                        {
                            input.ReadBool(ref CanBack);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Fields equal to their defaults are left out, so a reader starting from defaults gets the
        /// same values back. Example: StepType Dish and CanBack true emit field 1 with value 1 and
        /// field 3 with true, while ElementType stays absent.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            if(StepType != Types.StepType.Element) {
                output.WriteEnum(1, (int)StepType, StepType);
            }
            if(ElementType != Master.CookingElement.Types.Type.MainIngredient) {
                output.WriteEnum(2, (int)ElementType, ElementType);
            }
            if(CanBack != false) {
                output.WriteBool(3, CanBack);
            }
        }

        /// <summary>
        /// The size is recomputed on every read and never cached, so it always reflects the current
        /// field values.
        /// </summary>
        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// Must test the same conditions as WriteTo, or the reported size will not match the bytes
        /// written. For the Dish and CanBack example each field costs one tag byte plus one value
        /// byte, giving 2 + 2 = 4.
        /// </summary>
        private int CalcSerializedSize() {
            int statsSize = 0;
            if(StepType != Types.StepType.Element) {
                statsSize += pb::CodedOutputStream.ComputeEnumSize(1, (int)StepType);
            }
            if(ElementType != Master.CookingElement.Types.Type.MainIngredient) {
                statsSize += pb::CodedOutputStream.ComputeEnumSize(2, (int)ElementType);
            }
            if(CanBack != false) {
                statsSize += pb::CodedOutputStream.ComputeBoolSize(3, CanBack);
            }

            return statsSize;
        }

      }

      /// <summary>
      /// Pairs a preference threshold with an emoticon key; the outer message stores these in
      /// PreferenceEmoticonList, numbered 9.
      /// </summary>
      public sealed class PreferenceEmoticon : pb::Message {
        private static readonly PreferenceEmoticon defaultInstance = new PreferenceEmoticon();

        /// <summary>
        /// Compared as a lower bound in GetPreferenceValueEmoticon: an entry matches when the score
        /// is at least this value.
        /// </summary>
        public int PreferenceValue = 0;
        public string EmoticonKey = "";
        

        public PreferenceEmoticon() {
        }

        public static PreferenceEmoticon CreateInstance() {
            PreferenceEmoticon result = new PreferenceEmoticon();
            result.Finish();
            return result;
        }

        public static PreferenceEmoticon CreateEmpty() {
            return new PreferenceEmoticon();
        }

        public static PreferenceEmoticon DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        public static PreferenceEmoticon ParseFrom(byte[] data) {
            PreferenceEmoticon result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static PreferenceEmoticon ParseFrom(global::System.IO.Stream input) {
            PreferenceEmoticon result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static PreferenceEmoticon ParseFrom(pb::CodedInputStream input) {
            PreferenceEmoticon result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public override void MergeFrom( pb::CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch(tag) {
                    case 0: {
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if (pb::WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 8:
                        {
                            // Reads field 1 as a varint-encoded int32.
                            input.ReadInt32(ref PreferenceValue);
                            break;
                        }
                        case 18:
                        {
                            // Tag 18 is field 2 with wire type 2, a length-prefixed string.
                            input.ReadString(ref EmoticonKey);
                            break;
                        }
                }
            }
        }

        public override void WriteTo(pb::CodedOutputStream output) {
            if(PreferenceValue != 0) {
                output.WriteInt32(1, PreferenceValue);
            }
            // An empty key is treated as the default and not written, so an empty key and a
            // missing key parse back the same way.
            if(EmoticonKey != "") {
                output.WriteString(2, EmoticonKey);
            }
        }

        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        private int CalcSerializedSize() {
            int statsSize = 0;
            if(PreferenceValue != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(1, PreferenceValue);
            }
            if(EmoticonKey != "") {
                statsSize += pb::CodedOutputStream.ComputeStringSize(2, EmoticonKey);
            }

            return statsSize;
        }

      }

      /// <summary>
      /// Element is 0, the wire default, so SelectStep.WriteTo only writes StepType when it is
      /// Dish.
      /// </summary>
      public enum StepType {
        Element = 0,
        Dish = 1,
      }
      
    }

    #endregion

        /// <summary>
        /// The public lists below start empty and can be reassigned, which is why MergeFrom
        /// re-creates any list a caller set to null before reading into it.
        /// </summary>
        public scg::List<Types.SelectStep> SelectStep = new scg::List<Types.SelectStep>();
        public scg::List<string> EatingSeList = new scg::List<string>();
        public string EatingMotion = "";
        public string SitMotion = "";
        public string FoodEffectiveSe = "";
        public string FoodEffectivePrefab = "";
        /// <summary>
        /// Repeated field 7; MergeFrom accepts it in two wire forms (see tags 58 and 61).
        /// </summary>
        public scg::List<float> StatusRiseRateThreshold = new scg::List<float>();
        public int StatusRiseRateUpPreferenceValue = 0;
        public scg::List<Types.PreferenceEmoticon> PreferenceEmoticonList = new scg::List<Types.PreferenceEmoticon>();
        public int DisplayAccumulationNutritionCount = 0;
        

        public CookingSystemConfig() {
    }

        public static CookingSystemConfig CreateInstance() {
            CookingSystemConfig result = new CookingSystemConfig();
            result.Finish();
            return result;
        }

        public static CookingSystemConfig CreateEmpty() {
            return new CookingSystemConfig();
        }

        public static CookingSystemConfig DefaultInstance {
            get { return defaultInstance; }
        }

        public override void Init() {
        }

        public override void Finish() {
        }

        public static CookingSystemConfig ParseFrom(byte[] data) {
            CookingSystemConfig result = CreateInstance();
            result.MergeFrom(data);
            return result;
        }

        public static CookingSystemConfig ParseFrom(global::System.IO.Stream input) {
            CookingSystemConfig result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        public static CookingSystemConfig ParseFrom(pb::CodedInputStream input) {
            CookingSystemConfig result = CreateInstance();
            result.MergeFrom(input);
            return result;
        }

        /// <summary>
        /// Outer tags follow the same rule as the nested types: 10, 18, 26, 34, 42, 50 and 74 are
        /// fields 1 to 6 and 9 with wire type 2, while 64 and 80 are fields 8 and 10 as varints.
        /// </summary>
        public override void MergeFrom( pb::CodedInputStream input) {
            uint tag = 0;
            while (input.ReadTag(ref tag)) {
                switch(tag) {
                    case 0: {
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    default: {
                        if (pb::WireFormat.IsEndGroupTag(tag)) {
                            return;
                        }
                        input.SkipField();
                        break;
                    }
                    case 10:
                        {
                            // Re-creates the list if a caller replaced it with null, so the read
                            // below always has a target.
                            if(SelectStep == null) SelectStep = new scg::List<Types.SelectStep>();
                            // Parses one length-prefixed SelectStep into the list, building the
                            // entry with SelectStep.CreateInstance.
                            input.ReadMessageArray<Types.SelectStep>(tag, SelectStep, Types.SelectStep.CreateInstance);
                            break;
                        }
                        case 18:
                        {
                            if(EatingSeList == null) EatingSeList = new scg::List<string>();
                            input.ReadStringArray(tag, EatingSeList);
                            break;
                        }
                        case 26:
                        {
                            input.ReadString(ref EatingMotion);
                            break;
                        }
                        case 34:
                        {
                            input.ReadString(ref SitMotion);
                            break;
                        }
                        case 42:
                        {
                            input.ReadString(ref FoodEffectiveSe);
                            break;
                        }
                        case 50:
                        {
                            input.ReadString(ref FoodEffectivePrefab);
                            break;
                        }
                        // Tag 58 is field 7 as a length-prefixed packed block of floats, and 61 is
                        // field 7 as a single 4-byte float (wire type 5), so either encoding is
                        // read into the same list.
                        case 58:
                        case 61: {
                            if(StatusRiseRateThreshold == null) StatusRiseRateThreshold = new scg::List<float>();
                            input.ReadFloatArray(tag, StatusRiseRateThreshold);
                            break;
                        }
                        case 64:
                        {
                            input.ReadInt32(ref StatusRiseRateUpPreferenceValue);
                            break;
                        }
                        case 74:
                        {
                            if(PreferenceEmoticonList == null) PreferenceEmoticonList = new scg::List<Types.PreferenceEmoticon>();
                            input.ReadMessageArray<Types.PreferenceEmoticon>(tag, PreferenceEmoticonList, Types.PreferenceEmoticon.CreateInstance);
                            break;
                        }
                        case 80:
                        {
                            input.ReadInt32(ref DisplayAccumulationNutritionCount);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Writes fields in ascending number order from 1 to 10; the lists are handed over whenever
        /// they are non-null, and scalar fields only when they differ from their defaults.
        /// </summary>
        public override void WriteTo(pb::CodedOutputStream output) {
            if(SelectStep != null){
                output.WriteMessageArray(1, SelectStep);
            }
            if(EatingSeList != null){
                output.WriteStringArray(2, EatingSeList);
            }
            if(EatingMotion != "") {
                output.WriteString(3, EatingMotion);
            }
            if(SitMotion != "") {
                output.WriteString(4, SitMotion);
            }
            if(FoodEffectiveSe != "") {
                output.WriteString(5, FoodEffectiveSe);
            }
            if(FoodEffectivePrefab != "") {
                output.WriteString(6, FoodEffectivePrefab);
            }
            if(StatusRiseRateThreshold != null){
                output.WriteFloatArray(7, StatusRiseRateThreshold);
            }
            if(StatusRiseRateUpPreferenceValue != 0) {
                output.WriteInt32(8, StatusRiseRateUpPreferenceValue);
            }
            if(PreferenceEmoticonList != null){
                output.WriteMessageArray(9, PreferenceEmoticonList);
            }
            if(DisplayAccumulationNutritionCount != 0) {
                output.WriteInt32(10, DisplayAccumulationNutritionCount);
            }
        }

        public override int SerializedSize {
            get {
                return CalcSerializedSize();
            }
        }

        /// <summary>
        /// Adds up the size element by element for the repeated fields, using the same field
        /// numbers and the same null and default checks as WriteTo.
        /// </summary>
        private int CalcSerializedSize() {
            int statsSize = 0;
            if(SelectStep != null) {
                foreach(Types.SelectStep element in SelectStep) {
                    statsSize += pb::CodedOutputStream.ComputeMessageSize(1, element);
                }
            }
            if(EatingSeList != null){
                foreach(string element in EatingSeList) {
                statsSize += pb::CodedOutputStream.ComputeStringSize(2, element);
                }
            }
            if(EatingMotion != "") {
                statsSize += pb::CodedOutputStream.ComputeStringSize(3, EatingMotion);
            }
            if(SitMotion != "") {
                statsSize += pb::CodedOutputStream.ComputeStringSize(4, SitMotion);
            }
            if(FoodEffectiveSe != "") {
                statsSize += pb::CodedOutputStream.ComputeStringSize(5, FoodEffectiveSe);
            }
            if(FoodEffectivePrefab != "") {
                statsSize += pb::CodedOutputStream.ComputeStringSize(6, FoodEffectivePrefab);
            }
            if(StatusRiseRateThreshold != null){
                foreach(float element in StatusRiseRateThreshold) {
                statsSize += pb::CodedOutputStream.ComputeFloatSize(7, element);
                }
            }
            if(StatusRiseRateUpPreferenceValue != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(8, StatusRiseRateUpPreferenceValue);
            }
            if(PreferenceEmoticonList != null) {
                foreach(Types.PreferenceEmoticon element in PreferenceEmoticonList) {
                    statsSize += pb::CodedOutputStream.ComputeMessageSize(9, element);
                }
            }
            if(DisplayAccumulationNutritionCount != 0) {
                statsSize += pb::CodedOutputStream.ComputeInt32Size(10, DisplayAccumulationNutritionCount);
            }

            return statsSize;
        }

    /// <summary>
    /// Returns the key of the first entry, in list order, whose PreferenceValue is at or below the
    /// given value. If PreferenceEmoticonList is null, the foreach throws a NullReferenceException.
    /// </summary>
    public string GetPreferenceValueEmoticon(int value)
    {
        // The order of the list decides the result. Example: with thresholds 80, 50 and 0 in that
        // order, a value of 65 skips 80 and returns the key paired with 50, while a value of 90
        // returns the key paired with 80.
        foreach(var emoji in PreferenceEmoticonList)
        {
                if(value >= emoji.PreferenceValue) {
                    return emoji.EmoticonKey;
                }
        }

        // Reached when the list is empty or every threshold is above the value.
        return string.Empty;
    }
    }

    #endregion
}

#endregion Designer generated code
