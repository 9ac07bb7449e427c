/*
 * Saves, loads and deletes the home info file and the per-slot field state files through
 * FileSystemWrapper. Both file names include SaveSlotNum, set through SetSaveSlot, so change the
 * slot before any load or save. Enabled gates state loads, checks, saves and deletes, and
 * SaveEnabled also gates writes and deletes; the home load and save ignore both flags. SaveAll
 * writes home and state together, and only when home info is dirty or a save is forced.
 */
using System;
using Quabetro.Middleware;
using Game;
using Master;

public static class StateSerializer
{
    /// <summary>
    /// Outer save slot shared by every file name; the slot arguments of the state methods pick a
    /// file inside it.
    /// </summary>
    private static int SaveSlotNum = 0;

    public static bool Enabled = true;
    public static bool SaveEnabled = true;
    public static bool LogEnabled = false;

    public static void SetSaveSlot(int slot)
    {
        SaveSlotNum = slot;
    }

    public static bool HasHomeInfo()
    {
        return FileSystemWrapper.Instance.IsExist(GetHomeInfoFilename());
    }
    
    public static string GetHomeInfoFilename()
    {
        // With SaveSlotNum 2 this gives "home_info2.dat".
        return $"home_info{SaveSlotNum}.dat";
    }

    public static string GetSateFilename(int slot)
    {
        // Two numbers: with SaveSlotNum 2 and slot 1 this gives "state2_1.dat".
        return $"state{SaveSlotNum}_{slot}.dat";
    }
    
    private static void Log(string message)
    {
        Logger.Log(message, "StateSerializer");
    }

    /// <summary>
    /// ホーム情報をロードする
    /// </summary>
    /// <returns>情報適用が成功したらTrue</returns>
    public static bool LoadHome()
    {
        // A missing file initializes a fresh home and returns false. A file that fails to parse
        // also returns false, but leaves the current home untouched.
        if (FileSystemWrapper.Instance.IsExist(GetHomeInfoFilename()))
        {
            Log(Marker.D("ホームインフォを読み込みます File={0}").Format(GetHomeInfoFilename()).Text);
            
            try
            {
                Home.Instance.SetHome(HomeModel.ParseFrom(FileSystemWrapper.Instance.LoadBinary(GetHomeInfoFilename())));
                return true;
            }
            catch (Exception e)
            {
                Log(Marker.D("ホームインフォ {0} の読み込みに失敗しました").Format(GetHomeInfoFilename()).Text);
                UnityEngine.Debug.LogException(e);
                return false;
            }
        }
        else
        {
            Home.Instance.Initialize();
            return false;
        }
    }

    public static bool SaveHome()
    {
        // Nothing is written when Presave returns false.
        bool ok = Home.Instance.Presave();
        if (ok)
        {
            FileSystemWrapper.Instance.SaveBinary(GetHomeInfoFilename(), Home.Info.Dump());
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// StateSave runs even when SaveHome returned false.
    /// </summary>
    public static void SaveAll(int slot = 0, bool forceSave = false)
    {
        if (Home.Info.Dirty || forceSave)
        {
            SaveHome();
            StateSave(slot);
        }
    }
    
    public static void StateSave(int slot = 0)
    {
        // Needs a live field to dump; with no field, or either flag off, nothing is written.
        if (Enabled && SaveEnabled && GameMaster.ReadField != null)
        {
            Log(Marker.D("ステートセーブします, File={0}").Format(GetSateFilename(slot)).Text);
            
            var bin = GameMaster.ReadField.Dump();
            FileSystemWrapper.Instance.SaveBinary(GetSateFilename(slot), bin);
        }
    }
    
    /// <summary>
    /// ステートをロードする
    /// </summary>
    /// <returns>null い場合は情報なし</returns>
    public static SavedField StateLoad(int slot = 0)
    {
        // Null covers three cases: serializer disabled, file missing, or file failing to parse.
        if (Enabled)
        {
            if (FileSystemWrapper.Instance.IsExist(GetSateFilename(slot)))
            {
                Log(Marker.D("ステートロードします, File={0}").Format(GetSateFilename(slot)).Text);
                
                try
                {
                    return SavedField.ParseFrom(FileSystemWrapper.Instance.LoadBinary(GetSateFilename(slot)));
                }
                catch (Exception e)
                {
                    Log(Marker.D("ステートロードに失敗しました, File={0}").Format(GetSateFilename(slot)).Text);
                    UnityEngine.Debug.LogException(e);
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    public static void DeleteState(int slot = 0)
    {
        if (Enabled && SaveEnabled)
        {
            if (FileSystemWrapper.Instance.IsExist(GetSateFilename(slot)))
            {
                Log(Marker.D("ステートをデリートしました, File={0}").Format(GetSateFilename(slot)).Text);
                FileSystemWrapper.Instance.Delete(GetSateFilename(slot));
            }
        }
    }

    /// <summary>
    /// 有効なステートがあるかを返す
    /// StateSerializerが有効である必要がある
    /// </summary>
    public static bool HasState(int slot = 0)
    {
        // Only checks that the file exists; a file that later fails to parse in StateLoad still
        // counts.
        if (Enabled)
            return FileSystemWrapper.Instance.IsExist(GetSateFilename(slot));
        else
            return false;
    }
    
    /// <summary>
    /// Removes the home file and one state file for the given slot; state files for other slots
    /// stay.
    /// </summary>
    public static void DeleteAllState(int slot = 0)
    {
        if (Enabled && SaveEnabled)
        {
            if (FileSystemWrapper.Instance.IsExist(GetHomeInfoFilename()))
            {
                Log(Marker.D("ホームデータをデリートしました, File={0}").Format(GetHomeInfoFilename()).Text);
                FileSystemWrapper.Instance.Delete(GetHomeInfoFilename());
            }

            if (FileSystemWrapper.Instance.IsExist(GetSateFilename(slot)))
            {
                Log(Marker.D("ステートをデリートしました, File={0}").Format(GetSateFilename(slot)).Text);
                FileSystemWrapper.Instance.Delete(GetSateFilename(slot));
            }
        }
    }
}
