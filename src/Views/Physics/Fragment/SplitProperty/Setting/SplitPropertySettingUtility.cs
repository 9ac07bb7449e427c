/*
 * Creates a chain step by reflection and appends it to a chain, or makes it the chain when entry
 * is null.
 */
using System;

namespace Views.Physics.Fragment.SplitProperty.Setting
{
    public static class SplitPropertySettingUtility
    {
        public static void AttachProcess(ref ISplitPropertyProcess entry, Type implementType, object constructorParam)
        {
            // implementType needs a public constructor taking constructorParam's type, or
            // Activator throws. A created object that is not a step is dropped without error.
            var attach = Activator.CreateInstance(implementType, constructorParam) as ISplitPropertyProcess;
            if (attach == null) return;
            
            if (entry == null)
            {
                entry = attach;
            }
            else
            {
                entry.AttachNextProcess(attach);
            }
        }
    }
}
