/*
 * Throws an exception that names the given id when any entry of AreaLots fails its Area.Valid()
 * check.
 */
using System;
using System.Linq;

using Game;

namespace Master
{
    public sealed partial class AreaGroup
    {
        public void Validate(int id)
        {
            if (AreaLots.Any(v => !v.Area.Valid())) {
                throw new Exception($"[{id}][area_groups] 抽選データがありません".D().Text);
            }
        }
    }
}
