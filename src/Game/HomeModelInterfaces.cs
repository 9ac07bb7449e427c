/*
 * Declares read-only views of the home state: figures, player and party membership, game
 * progression, play time, story progress and input bindings, plus a game-time speed value and one
 * input action binding record.
 */
using System.Collections.Generic;
using Master;
using UniRx;

namespace Game
{
    public interface IReadOnlyHomeModel
    {
        
        int NextFigureHid { get; }
        List<IReadOnlyFigureModel> Figures { get;}
        int PlayerFigureHid { get;}
        List<int> PartyFigureHids { get;} // [0]はplayerid
        IReadOnlyFigureModel Player { get;}
        List<IReadOnlyFigureModel> Party { get;}
        IReadOnlyGameProgression GameProgression { get; }
        int Version { get; }
        int PlayedSeconds { get;}
        List<IReadOnlyInputActionBinding> InputActionBindings { get; } 
        
        // 子要素なし
        IReadOnlyStoryProgress StoryProgress { get; }

        bool Dirty { get; }
        
        System.TimeSpan CurrentPlayedDateTime { get; }
        
      
        
        bool IsPartyOverCapacity { get; }

        /// <summary>
        /// TryGetMemberAt returns a bool and passes the member's hid out, in the Try pattern;
        /// HasMember answers for a known hid directly.
        /// </summary>
        bool TryGetMemberAt(int index, out int figureHid);
        bool HasMember(int figureHid);
      
        byte[] Dump();

    }
    
    public interface IReadOnlyGameTimeSpeed
    {
        float Value { get; }
    }

    public interface IReadOnlyInputActionBinding
    {
        string ActionName { get; }
        string BindingTypeId { get; }
        string BindingPath { get; }
    }
}
