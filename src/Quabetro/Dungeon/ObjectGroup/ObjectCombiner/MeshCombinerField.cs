/*
 * Keeps a list of chosen MeshInfo entries in Field beside the entries on offer in Options.
 * PopListData holds the lists and the selection state that both classes share. DataListField adds
 * an Order and a Clone that copies the lists. MeshCombinerField matches entries by Name plus
 * filePath: it refreshes the Body of chosen entries from new options, prunes entries that are no
 * longer offered, and destroys a removed entry's Body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Quabetro.Dungeon.ObjectGroup.ObjectCombiner
{
    [Serializable]
    public abstract class PopListData<T>
    {
        public List<T> Field = new List<T>();
        public List<T> Options = new List<T>();
        public List<int> FieldDataIndex = new List<int>();
        public int SelectedIndex = 0;
        public string TempStringFilter = "";

        public string Title;
        public GameObject CombineObject;
        public Vector2 ScrollPos;
        
        public bool ShowData;

        /// <summary>
        /// Stores the caller's list itself, not a copy, so later changes on either side show in
        /// both, and ClearOptions empties the caller's list too.
        /// </summary>
        public virtual void SetOption(List<T> options)
        {
            this.Options = options;
        }
        
        public virtual void ClearOptions()
        {
            this.Options.Clear();
        }
        
        public virtual bool IsContainData(T data)
        {
            return this.Field.Contains(data);
        }
    }
    
    [Serializable]
    public class DataListField : PopListData<MeshInfo>,ICloneable<DataListField>
    {
        public int Order;

        /// <summary>
        /// Field, Options and FieldDataIndex become new lists, but the MeshInfo entries and
        /// CombineObject are the same objects as in the source.
        /// </summary>
        public DataListField Clone()
        {
            return new DataListField()
            {
                Order = this.Order,
            
                Field = this.Field.ToList(),
                Options = this.Options.ToList(),
                FieldDataIndex = this.FieldDataIndex.ToList(),
                SelectedIndex = this.SelectedIndex,
            
                CombineObject = this.CombineObject,
                ScrollPos = this.ScrollPos,
            
                ShowData = this.ShowData,
            };
        }
    }
    
    [Serializable]
    public class MeshCombinerField : PopListData<MeshInfo>,ICloneable<MeshCombinerField>
    {
        public MeshCombinerField(string title)
        {
            this.Title = title;
        }

        /// <summary>
        /// Each chosen entry with the same filePath and Name as an option takes that option's Body,
        /// so afterwards the chosen entries point at the option's objects.
        /// </summary>
        public override void SetOption(List<MeshInfo> options)
        {
            this.Options = options;
            
            foreach (var optionMesh in options)
            {
                foreach (var fieldMesh in this.Field)
                {
                    if (fieldMesh.filePath == optionMesh.filePath && fieldMesh.Name == optionMesh.Name)
                    {
                        fieldMesh.Body = optionMesh.Body;
                        fieldMesh.Name = optionMesh.Name;
                    }
                }
            }
        }
        
        /// <summary>
        /// Matches by Name only, so an entry stays if any option has its name, even under another
        /// filePath.
        /// </summary>
        public void ClearDiffBetweenFieldAndOption()
        {
            var newNames = Options.Select(i => i.Name);
            this.Field.RemoveAll(i => !newNames.Contains(i.Name));
        }     
        
        /// <summary>
        /// Returns true with the first matching index, or false with index -1.
        /// </summary>
        public bool GetDataIndex(MeshInfo data,out int index)
        {
            index = -1;
            
            for (var i = 0; i < Field.Count(); i++)
            {
                if (Field[i].Name == data.Name && Field[i].filePath == data.filePath)
                {
                    index = i;
                    
                    return true;
                }
            }

            return false;
        }
        
        public override bool IsContainData(MeshInfo data)
        {
            return Field.AnyFast(i => i.Name == data.Name && i.filePath == data.filePath);
        }
        
        /// <summary>
        /// After checking name and path it removes the first entry with that name and path, and
        /// destroys its Body at once, which also works in the editor.
        /// </summary>
        public void RemoveData(MeshInfo data)
        {
            if (IsContainData(data))
            {
                if (Field.TryFind(i => i.Name == data.Name && i.filePath == data.filePath, out var foundData))
                {
                    if(foundData.Body != null)
                        UnityEngine.Object.DestroyImmediate(foundData.Body);
                    Field.Remove(foundData);
                }
            }
        }

        /// <summary>
        /// Matches the pair's Key against Name only; no file path is checked.
        /// </summary>
        public void RemoveData(KeyValuePair<string, string> data)
        {   
            if (Field.TryFind(i => i.Name == data.Key, out var foundData))
            {
                if(foundData.Body != null)
                    UnityEngine.Object.DestroyImmediate(foundData.Body);
                Field.Remove(foundData);
            }
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares Field, Options and FieldDataIndex with
        /// the original, and adding or removing entries in one shows in the other.
        /// </summary>
        public MeshCombinerField Clone()
        {
            return (MeshCombinerField)this.MemberwiseClone();
        }
    }
}
