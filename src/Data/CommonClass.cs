/*
 * Draws N distinct values from 0 to totalCount-1 in random order, using one shared generator.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.MSRA.MS2.LLK.Data
{
    public class CommonClass
    {
        // One generator for every call, so calls in the same millisecond still differ.
        private static Random m_Random = new Random();

        //返回数组，数组中的数是在0~totalCount-1之间且互不相同的N个随机数，每次随机数值不一样
        public static int[] RandomN(int totalCount, int N)
        {
            // Gives null, not an empty array, when N is zero, negative or above totalCount.
            if (N <= 0 || N > totalCount)
                return null;

            List<int> listAll = new List<int>();

            for (int i = 0; i < totalCount; i++)
                listAll.Add(i);

            int[] result = new int[N];

            for (int i = 0; i < N; i++)
            {
                int next = m_Random.Next(0, listAll.Count);

                result[i] = listAll[next];

                // Removing each pick keeps the values distinct: from [0,1,2], taking index 1
                // leaves [0,2] for the next draw.
                listAll.RemoveAt(next);
            }

            return result;
        }
    }
}
