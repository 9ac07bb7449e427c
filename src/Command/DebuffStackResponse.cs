/*
 * Carries a debuff stack update: the stack count, whether the stack is full, the skill element,
 * and the hurt and hit positions as protocol buffer fields 1 to 5. EffectName maps the element to
 * a hit-effect name from the effect configuration, and ValidEffectName reports whether that
 * mapping produced a name. ParseFrom, MergeFrom, WriteTo and CalcSerializedSize follow the same
 * tag layout as the other command messages.
 */
namespace Command {

  public sealed class DebuffStackResponse : Google.ProtocolBuffers.Message {
    public static DebuffStackResponse CreateInstance () {
      DebuffStackResponse result = new DebuffStackResponse ();
      result.Finish ();
      return result;
    }
    public static DebuffStackResponse CreateEmpty() {
      return new DebuffStackResponse();
    }
    public static DebuffStackResponse DefaultInstance {
      get { return defaultInstance; }
    }

    public int StackValue = 0;
    public bool StackFull = false;
    /// <summary>
    /// Starts as SkillElement.All. That value falls into the default branch of EffectName.
    /// </summary>
    public Game.SkillElement SkillElement = Game.SkillElement.All;
    public Game.QuabetroVector3 HurtPosition = new Game.QuabetroVector3();
    public Game.QuabetroVector3 HitPosition = new Game.QuabetroVector3();


    public override void Init () {
    }


    public override void Finish () {
    }
    private static readonly DebuffStackResponse defaultInstance = new DebuffStackResponse ();

    /// <summary>
    /// Only Fire, Frost and Lightning map to configured effect names. Every other element, All
    /// included, returns an empty string.
    /// </summary>
    public string EffectName {
      get {
    		switch(SkillElement){
    			case Game.SkillElement.Fire: return Game.G.EffectConfig.SkillElementHitEffectByFire;
    			case Game.SkillElement.Frost: return Game.G.EffectConfig.SkillElementHitEffectByFrost;
    			case Game.SkillElement.Lightning: return Game.G.EffectConfig.SkillElementHitEffectByLightning;
    			default: return string.Empty;
    		}
    	}
    }
    /// <summary>
    /// False when the element has no mapping, or when the configured name for it is null or empty.
    /// </summary>
    public bool ValidEffectName {
      get { return !string.IsNullOrEmpty(EffectName); }
    }
    public static DebuffStackResponse ParseFrom(byte[] data) {
      DebuffStackResponse result = CreateInstance ();
      result.MergeFrom (data);
      return result;
    }
    public static DebuffStackResponse ParseFrom(global::System.IO.Stream input) {
      DebuffStackResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }
    public static DebuffStackResponse ParseFrom(Google.ProtocolBuffers.CodedInputStream input) {
      DebuffStackResponse result = CreateInstance ();
      result.MergeFrom (input);
      return result;
    }


    public override void MergeFrom (Google.ProtocolBuffers.CodedInputStream input) {
      uint tag = 0;
      // Tags 8, 16 and 24 are fields 1 to 3 as varints, read as an int, a bool and an enum. Tags
      // 34 and 42 are the two nested vectors.
      while (input.ReadTag (ref tag)) {
      switch (tag) {
        case 0:
          throw Google.ProtocolBuffers.InvalidProtocolBufferException.InvalidTag ();
        default: {
          if (Google.ProtocolBuffers.WireFormat.IsEndGroupTag (tag)) {
            return;
          }
          input.SkipField();
          break;
        }
        case 8: {
          input.ReadInt32 (ref this.StackValue);
          break;
        }
        case 16: {
          input.ReadBool (ref this.StackFull);
          break;
        }
        case 24: {
          input.ReadEnum (ref this.SkillElement);
          break;
        }
        case 34: {
          input.ReadMessage (this.HurtPosition);
          break;
        }
        case 42: {
          input.ReadMessage (this.HitPosition);
          break;
        }
        }
      }
    }
    public override void WriteTo (Google.ProtocolBuffers.CodedOutputStream output) {
      if (this.StackValue != 0) {
        output.WriteInt32 (1, this.StackValue);
      }
      if (this.StackFull != false) {
        output.WriteBool (2, this.StackFull);
      }
      // The enum is compared through its integer value, so whichever element has the value 0 is
      // never written. A reader then keeps SkillElement.All.
      if ((int) this.SkillElement != 0) {
        output.WriteEnum (3, (int) this.SkillElement, this.SkillElement);
      }
      // Vectors are written whenever the reference is non-null, even when they hold their initial
      // values.
      if (this.HurtPosition != null) {
        output.WriteMessage (4, this.HurtPosition);
      }
      if (this.HitPosition != null) {
        output.WriteMessage (5, this.HitPosition);
      }
    }
    public override int SerializedSize {
      get {
        return CalcSerializedSize ();
      }
    }
    /// <summary>
    /// Recomputed on each read. For example, StackValue = 3 and StackFull = true add 2 bytes each:
    /// a tag byte plus a one-byte varint.
    /// </summary>
    private int CalcSerializedSize () {
      int size = 0;
      if (this.StackValue != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeInt32Size (1, this.StackValue);
      }
      if (this.StackFull != false) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeBoolSize (2, this.StackFull);
      }
      if ((int) this.SkillElement != 0) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeEnumSize (3, (int) this.SkillElement);
      }
      if (this.HurtPosition != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize (4, this.HurtPosition);
      }
      if (this.HitPosition != null) {
        size += Google.ProtocolBuffers.CodedOutputStream.ComputeMessageSize (5, this.HitPosition);
      }
      return size;
    }
  }
}
