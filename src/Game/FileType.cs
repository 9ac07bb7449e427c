/*
 * Names four ways a file can be held: file, packed, stream or block.
 */
namespace Game
{
   public enum FileType
   {
      File,
      Packed,
      Stream,
      Block,
   }
}
