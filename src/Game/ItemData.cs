/*
 * Holds one owned item stack as a protobuf message with five scalar fields, plus game rules built
 * on its count. Parsing goes through CreateInstance and then MergeFrom, which reads fields by wire
 * tag. WriteTo and calcSerializedSize both skip zero or false fields, so the two must stay in
 * step. The item's static definition is looked up from TemplateId on first use and cached until
 * Refresh clears it, and most gameplay checks read that cached Template. Consume, Produce and
 * SetMaxCount adjust Count against MaxCount.
 */
using System;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Collections;
using Google.ProtocolBuffers.Descriptors;
using Google.ProtocolBuffers.FieldAccess;
using pb = global::Google.ProtocolBuffers;
namespace Game
{
  public sealed class ItemData : pb::Message, IReadOnlyItemData , IRefreshMasterData {
    /// <summary>
    /// Cached result of the template lookup. Null means it has not been looked up yet, and Refresh
    /// sets it back to null.
    /// </summary>
    private Master.ItemTemplate template_; 
    
    public int Id = 0;
    public int TemplateId = 0;
    public int MaxCount = 0;
    public int Count = 0;
    public bool Sealed = false;
    
    /// <summary>
    /// Shared by every instance: while it is true, Consume reports success without lowering Count.
    /// </summary>
    public static bool NotConsume = false;
    
    public ItemData() {}
    
    private static readonly ItemData defaultInstance = new ItemData();
    
    public static ItemData CreateInstance()
    {
      var result = new ItemData();
	      result.Finish();

      return result;
    }
    public static ItemData CreateEmpty()
    {
      return new ItemData();
    }
    
    public static ItemData DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override void Init()
    {
    
    }
    public override void Finish()
    {
    
    }
     
    public static ItemData ParseFrom( byte[] data ) 
    {
      var result = CreateInstance();
      result.MergeFrom( data );
      return result;
    }
    
    public static ItemData ParseFrom( global::System.IO.Stream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }

    public static ItemData ParseFrom( pb::CodedInputStream input )
    {
      var result = CreateInstance();
      result.MergeFrom( input );
      return result;
    }
    
    /// <summary>
    /// Reads tags until the stream ends or an end-group tag appears. Each tag is the field number
    /// shifted left three bits plus the wire type, so 8, 16, 24, 32 and 40 are fields 1 to 5 as
    /// varints (for example 16 = 2&lt;&lt;3 | 0). Unknown tags are skipped, so those fields are
    /// lost on the next write. A zero tag throws.
    /// </summary>
    public override void MergeFrom( pb::CodedInputStream input ) 
    {
      uint tag = 0;
      while( input.ReadTag(ref tag))
      {
        switch( tag )
        {
          case 0 :
          {
            throw pb::InvalidProtocolBufferException.InvalidTag();
          }
          default :
          {
            if( pb::WireFormat.IsEndGroupTag(tag) )
            {
              return;
            }
            input.SkipField();
            break;
          }
          case 8:
          {
             input.ReadInt32(ref Id);
             break;
          }
          case 16:
          {
             input.ReadInt32(ref TemplateId);
             break;
          }
          case 24:
          {
             input.ReadInt32(ref MaxCount);
             break;
          }
          case 32:
          {
             input.ReadInt32(ref Count);
             break;
          }
          case 40:
          {
             input.ReadBool(ref Sealed);
             break;
          }
        }
      }
    }
    
    
    /// <summary>
    /// Writes fields in number order and leaves out any zero or false value, so a reader sees those
    /// as defaults. calcSerializedSize has to use the same conditions, or SerializedSize will not
    /// match the bytes written.
    /// </summary>
    public override void WriteTo(pb::CodedOutputStream output)
    {
      if( Id != 0)
      {
        output.WriteInt32( 1, Id);
      }
      if( TemplateId != 0)
      {
        output.WriteInt32( 2, TemplateId);
      }
      if( MaxCount != 0)
      {
        output.WriteInt32( 3, MaxCount);
      }
      if( Count != 0)
      {
        output.WriteInt32( 4, Count);
      }
      if( Sealed)
      {
        output.WriteBool( 5, Sealed);
      }
    }

    public override int SerializedSize
    {
      get
      {
        return calcSerializedSize();
      }
    }
   
    
    private int calcSerializedSize() 
    {
      int size = 0;
      if(Id != 0)
    	{
        size += pb::CodedOutputStream.ComputeInt32Size( 1, Id);
      }
      if(TemplateId != 0)
    	{
        size += pb::CodedOutputStream.ComputeInt32Size( 2, TemplateId);
      }
      if(MaxCount != 0)
    	{
        size += pb::CodedOutputStream.ComputeInt32Size( 3, MaxCount);
      }
      if(Count != 0)
    	{
        size += pb::CodedOutputStream.ComputeInt32Size( 4, Count);
      }
      if(Sealed)
    	{
        size += pb::CodedOutputStream.ComputeBoolSize( 5, Sealed);
      }
      return size;
    }

    #region IReadOnlyItemData
    /// <summary>
    /// These explicit members expose the public fields through the read-only interface.
    /// </summary>
    int IReadOnlyItemData.Id => Id;

    int IReadOnlyItemData.TemplateId => TemplateId;

    int IReadOnlyItemData.MaxCount => MaxCount;

    int IReadOnlyItemData.Count => Count;

    bool IReadOnlyItemData.Sealed => Sealed;
    #endregion
    
    /// <summary>
    /// ローカルで保持する静的なデータ
    /// </summary>
    public Master.ItemTemplate Template
    { 
      get
      {
        // Looks the template up once per cache lifetime. Assigning TemplateId afterwards does not
        // clear the cache; only Refresh does.
        if (template_ == null)
        {
          template_ = G.FindItemById(TemplateId, true);
        }
        
        return template_;
      }
    }
    
    /// <summary>
    /// 空かどうか(Countが0かどうか)
    /// </summary>
    public bool IsEmpty => Count == 0;
    
    /// <summary>
    /// 存在しているか(Countが1以上か)
    /// </summary>
    public bool IsPossess => Count > 0;
    
    /// <summary>
    /// Countが最大加算数に達しているかどうか
    /// </summary>
    public bool IsFull => HaveEnough(MaxCount);
    
    /// <summary>
    /// Itemが使用可能か
    /// </summary>
    /// <remarks>
    /// Templateから消費数を見て、ItemTypeが存在し、かつ所持数が足りているか
    /// </remarks>
    public bool CanUse => Template.ItemType != ItemType.NoItemType && HaveEnough(Template.UseConsumeCount);

    /// <summary>
    /// 販売可能か
    /// </summary>
    public bool AvailableForSale => IsPossess && Template.SalePrice > 0;
    
    /// <summary>
    /// 消費数が1未満で、無制限に使えるか
    /// </summary>
    public bool IsInfinite => Template.UseConsumeCount < 1;
    
    /// <summary>
    /// 所持数が一定以上か
    /// </summary>
    /// <param name="count">指定数</param>
    public bool HaveEnough(int count) => Count >= count;
    
    /// <summary>
    /// 指定した数を所持数から減らす
    /// </summary>
    /// <param name="count">指定数</param>
    public bool Consume(int count = 1)
    {
      // 【機能追加】 デバッグモードを追加する　>　[D]消費に制限を加えない
      if (NotConsume) { return true;}
      
      // Nothing is consumed on a shortfall. With Count 3, Consume(2) leaves 1 and returns true,
      // while Consume(5) returns false and leaves 3. ConsumeAll passes Count itself, so this check
      // passes and Count becomes 0 unless NotConsume is set.
      if (HaveEnough(count))
      {
        Count = Math.Max(Count - count, 0);
        return true;
      }

      return false;
    }

    /// <summary>
    /// すべて消費する
    /// </summary>
    public void ConsumeAll() => Consume(Count);
    
    /// <summary>
    /// 指定した数を所持数に加算する
    /// </summary>
    /// <param name="count">指定数</param>
    public bool Produce(int count = 1)
    {
      // Full means Count >= MaxCount. Otherwise the addition is capped and still returns true:
      // with MaxCount 10 and Count 8, Produce(5) sets Count to 10, and the next call returns
      // false.
      if (IsFull)
      {
        return false;
      }
      
      Count = Math.Min(Count + count, MaxCount);
      return true;
    }

    /// <summary>
    /// 最大数を変えるだけ
    /// </summary>
    /// <param name="count"></param>
    public void SetMaxCount(int count)
    {
      // The argument is an offset on the template default, not an absolute maximum, and the result
      // is floored at 0. DefaultMaxCount 5 with count 2 gives 7. With count -8 it gives 0, and the
      // next step then cuts Count to 0.
      MaxCount = Math.Max(Template.DefaultMaxCount + count, 0);

      if (MaxCount < Count) // 所持数が最大数を超えているのならば
      {
        Count = MaxCount; // 最大数に変更
      }
    }

    /// <summary>
    /// 【陰陽印】様専用  
    /// </summary>
    public void Seal() => Sealed = true;
    public void Unseal() => Sealed = false;
    
    
    /// <summary>
    /// プレイヤーのパラメータによって、取得できるSkillNodeを切り替える
    /// </summary>
    /// <param name="figure"></param>
    /// <returns></returns>
    public Master.SkillTreeNode GetSkill(IReadOnlyFigureModel figure)
    {
      // Nodes must hold at least one entry; the first entry is the fallback when no node
      // qualifies.
      Master.SkillTreeNode result = Template.Nodes[0];

      foreach (var node in Template.Nodes)
      {
        // A node qualifies only when the figure strictly exceeds all four of its thresholds. The
        // loop keeps overwriting, so the last qualifying node in list order wins, not the one with
        // the highest thresholds.
        if (node.Vigour < figure.StatsData.Vigour
            && node.Strength < figure.StatsData.Strength	
            && node.Dexterity < figure.StatsData.Dexterity	
            && node.Intelligence < figure.StatsData.Intelligence	)
        {
          result = node;
        }
      }

      return result;
    }
    
    public override string ToString()
    {
      // Reading Template.Name here triggers the template lookup if it has not happened yet.
      return $"[{Id}]{TemplateId}:{Template.Name}";
    }

    void IRefreshMasterData.Refresh()
    {
      // Clearing the cache makes the next Template access look the template up again from the
      // current TemplateId.
      template_ = null;
    }
  }
}
