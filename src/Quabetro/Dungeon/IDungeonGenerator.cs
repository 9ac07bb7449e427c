/*
 * Asynchronous, cancellable dungeon generation from a map stage master record and parameters,
 * returning a blueprint parameter and a string. Param bundles used files, story nodes and a
 * first-time flag.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Master;
using static Quabetro.Dungeon.DungeonGenerator;

namespace Quabetro.Dungeon
{
    public interface IDungeonGenerator
    {
        UniTask<(Blueprint.Param, string)> GenerateAsync(CancellationToken token, MapStage masterData, Param param);
        
        public class Param
        {
            public FileList UsedFiles;
            public StoryNodeCollection StoryNodes;
            public bool IsFirstTime;

            public Param()
            {
                
            }
        }
    }
}
