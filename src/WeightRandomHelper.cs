/*
 * Picks items from a weighted list. Each index gets a score of its weight plus a random draw, and
 * the highest scores win. The singleton's crypto source only seeds a fresh System.Random on each
 * call. MapOrderByDescending reorders the index-to-score map so GetRandomList can read its top
 * entries in order.
 */
using Cyvezo.Common.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Cyvezo.InfiniteRunner
{
    public class WeightRandomHelper
    {
        private RNGCryptoServiceProvider rng;
        public WeightRandomHelper()
        {
            rng = new RNGCryptoServiceProvider();
        }
        static volatile WeightRandomHelper _instance = null;

        static readonly object _lockHelper = new object();

        public static WeightRandomHelper GetInstance()
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = new WeightRandomHelper();
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// An empty list comes back unchanged from GetRandomList, so ElementAt(0) then throws.
        /// </summary>
        public T GetRandomSingle<T>(List<T> list) where T : IWeightObject
        {
            return GetRandomList<T>(list, 1).ElementAt(0);
        }

        public List<T> GetRandomList<T>(List<T> list,int count) where T : IWeightObject
        {
            // When count is at least the list size, or is not positive, no draw happens and the
            // same list object is returned in its original order.
            if (list == null || list.Count <= count || count <= 0)
                return list;
            var indexMap = getRandomList<T>(list);
            var newMap = MapOrderByDescending(indexMap);
            var _ret = new List<T>();
            for (var i = 0; i < count; i++)
            {
                var index = newMap.ElementAt(i).Key;
                var data = list[index];
                _ret.Add(data);
            }
            return _ret;
        }

        private Dictionary<int,int> getRandomList<T>(List<T> list) where T :IWeightObject
        {
            var total = 0;
            for(var i = 0; i < list.Count; i++)
            {
                total += list[i].Weight;
            }
            var random = new Random(GetRandomSeed());
            var indexMap = new Dictionary<int, int>();
            for (var j = 0; j < list.Count; j++)
            {
                // Example: weights 3 and 1 give a total of 4, and Next(0, 3) yields 0 to 2. The
                // scores are then 3 to 5 and 1 to 3, so the lighter item only ties, when the draws
                // are 0 and 2.
                var newNumber = list[j].Weight + random.Next(0, total - 1);
                indexMap.Add(j, newNumber);
            }
            return indexMap;
        }

        private int GetRandomSeed()
        {
            byte[] bytes = new byte[4];
            rng.GetBytes(bytes);
            // Four bytes from the crypto source form the seed, so two calls in the same tick still
            // get different sequences.
            return BitConverter.ToInt32(bytes, 0);
        }

        private Dictionary<T,V> MapOrderByDescending<T,V>(Dictionary<T,V> map)
        {
            List<KeyValuePair<T, V>> myList = new List<KeyValuePair<T, V>>(map);
            myList.Sort(delegate (KeyValuePair<T, V> first, KeyValuePair<T, V> next)
            {
                // Comparing next to first sorts from high to low; V must implement IComparable, as
                // int does.
                return ((IComparable)(next.Value)).CompareTo(first.Value);
            });
            // Clearing and re-adding in sorted order makes enumeration, and so ElementAt, walk the
            // keys by descending score.
            map.Clear();
            foreach (KeyValuePair<T, V> pair in myList)
            {
                map.Add(pair.Key, pair.Value);
            }
            return map;
        }
    }
}
