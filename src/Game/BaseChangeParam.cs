/*
 * Common filter for change parameters that derive from it: Update walks the master entries, drops
 * those with no type or with a type the subclass does not match, and hands the rest to the
 * subclass update with an effective stack count.
 */
using System.Collections.Generic;
using Master;

namespace Game
{
    public abstract class BaseChangeParam<T> : IChangeParam, IReadOnlyBaseChangeParam<T>
    {
        public T Value { get; protected set; }


        public void Update(List<ChangeParam> paramaters, int count)
        {
            foreach ( var param in paramaters )
            {
                // Unset type slots in subclasses hold NoneChangeParamType, so letting such entries
                // reach match would make them match every slot left unset.
                if ( param.Type == ChangeParamType.NoneChangeParamType )
                {
                    continue;
                }

                if ( !match( param.Type ) )
                {
                    continue;
                }

                // A count of zero, and any entry flagged OnlyOne, is applied as a single stack;
                // otherwise the caller's count is passed on, so count 3 passes 3.
                if ( param.OnlyOne || count == 0 )
                {
                    update( param, 1 );
                    continue;
                }

                update( param, count );
            }
        }
        protected abstract bool match(ChangeParamType type);
        protected abstract void update(ChangeParam param, int count);

        public abstract void Reset();
        public abstract string ToDisplayText();
    }
}
