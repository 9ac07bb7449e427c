/*
 * Extension methods over master data: they clear corridor loser flags, collect a stage's area
 * numbers, convert three record types into the Lot struct, and parse a connection type from text.
 * Reset is the only method that changes its input; the others build new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Master {
  public static class Extension {
    
    /// <summary>コリドーのIsLoserフラグをリセットする。</summary>
    /// <remarks>副作用あり</remarks>
    public static void Reset(this List<MapCorridor> self) {
      // Changes each corridor object in place, so every holder of these objects sees IsLoser as
      // false afterwards.
      foreach(var item in self) {
        item.IsLoser = false;
      }
    }
    
    public static IEnumerable<int> GetAllAreaNumber(this MapStage self) {
      HashSet<int> areaNumbers = new HashSet<int>();
      // With no corridors, the stage is treated as having one area: the first number of the first
      // area group. This needs at least one area group to exist.
      if(self.Corridors.IsEmpty()) {
        areaNumbers.Add(self.AreaGroups.FirstOrDefault().Areas.FirstOrDefault());
      }
      else {
        // From and To of every corridor are collected, and the set removes repeats. For example,
        // corridors 1→2 and 2→3 give {1, 2, 3}, in no guaranteed order.
        foreach(var corridor in self.Corridors) {
          areaNumbers.Add(corridor.From);
          areaNumbers.Add(corridor.To);
        }
      }
      return areaNumbers;
    }
    
    /// <summary><see cref="MetaMap"/>型から<see cref="Lot"/>型へ変換する。</summary>
    public static Lot ToLot(this MetaMap self) {
      // Ratio and Food stay at their defaults of 0.
      return new Lot {
          FileName = self.Name,
          Once = self.Once,
      };
    }
    
    /// <summary><see cref="AreaSet"/>型から<see cref="Lot"/>型へ変換する。</summary>
    public static Lot ToLot(this AreaSet self) {
      return new Lot {
          FileName = self.FileName,
          Once = self.Once,
          Ratio = self.Ratio,
      };
    }
    
    /// <summary><see cref="AttachRoom"/>型から<see cref="Lot"/>型へ変換する。</summary>
    public static Lot ToLot(this AttachRoom self) {
      // Story is used when it is non-empty; otherwise Name is used.
      return new Lot {
          FileName = self.Story.IsNullOrEmpty() ? self.Name : self.Story,
          Once = self.Once,
          Ratio = self.Ratio,
          Food = self.Food,
      };
    }
    
    /// <summary>Stringから<see cref="MapStage.Types.ConnectionType"/>型へ変換する。</summary>
    public static MapStage.Types.ConnectionType ToConnectionType(this string self) {
      // Enum.TryParse also accepts numeric strings, so "7" parses even if no member has that
      // value. Name matching is case-sensitive.
      if(Enum.TryParse<MapStage.Types.ConnectionType>(self, out var result)) {
        return result;
      }
      else {
        // On failure, the message lists every allowed name followed by the rejected input.
        throw new Exception(Game.Marker.D($"self が不正です.{"\n"}許容される値: {string.Join(", ", Enum.GetNames(typeof(MapStage.Types.ConnectionType)))}{"\n"}{self}").Text);
      }
    }
    
    public struct Lot {
      public string FileName { get; set; }
      public bool Once { get; set; }
      
      public int Ratio { get; set; }
      
      public float Food { get; set; }
      
      /// <summary>
      /// Lot is a struct, so ClearRatio changes only the copy it is called on.
      /// </summary>
      public void ClearRatio() {
        Ratio = default;
      }
      
      public override string ToString() {
        return PropertyFieldDebuger.ToStringTd(this);
      }
    }
  }
}
