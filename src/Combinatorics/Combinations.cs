using System.Collections;
using System.Collections.Generic;

namespace DalnoRel.Service.Parser.Combinatorics
{
    /// <summary>
    /// Enumerates every combination of count distinct values, keeping the input order, e.g.
    /// {a, b, c} taken 2 gives {a, b}, {a, c}, {b, c}.
    /// </summary>
    public class Combinations<T> : IEnumerable<IList<T>>
    {
        private IList<T> mValues;
        private int mCount;

        public Combinations(IList<T> values, int count)
        {
            mValues = values;
            mCount = count;
        }

        public IEnumerator<IList<T>> GetEnumerator()
        {
            if (mCount > mValues.Count)
            {
                yield break;
            }

            int[] indexes = new int[mCount];
            for (int i = 0; i < mCount; i++)
            {
                indexes[i] = i;
            }

            while (true)
            {
                List<T> combination = new List<T>();
                foreach (int index in indexes)
                {
                    combination.Add(mValues[index]);
                }
                yield return combination;

                // Moves the last index that can still advance, and places the ones after it
                // right behind it.
                int position = mCount - 1;
                while (position >= 0 && indexes[position] == mValues.Count - mCount + position)
                {
                    position--;
                }
                if (position < 0)
                {
                    yield break;
                }
                indexes[position]++;
                for (int i = position + 1; i < mCount; i++)
                {
                    indexes[i] = indexes[i - 1] + 1;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
