namespace RenriRia
{
    /// <summary>
    /// An object that can go back to a pool: Clean resets it for its next use, Release hands it
    /// back (by default it only cleans, for objects whose pool calls Clean itself).
    /// </summary>
    public interface IPoolable
    {
        void Clean();

        void Release() => Clean();
    }
}
