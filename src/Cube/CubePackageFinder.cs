/*
 * Static lookups over package collections: a List searched by binary search on the "Package"
 * entry, or a SortedList keyed by string and scanned in key order. The filters read entries from
 * each package's PackageDictionary, such as "Status", "Package" or a key the caller names, and
 * copy the matches into a new array. No state is kept between calls, and each method works only on
 * the collection passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Cube
{
    public class CubePackageFinder
    {
        /// <summary>
        /// Builds a probe package whose only entry is "Package" and binary-searches a copy of the
        /// list for it. The list must already be sorted in the order the Comparer defines, or the
        /// result is meaningless. BinarySearch returns a negative number when there is no match,
        /// and any negative result becomes -1.
        /// </summary>
        public static int FindIndex(string strPackageName, List<CubePackage> lst)
        {
            CubePackage pl_find = new CubePackage();
            pl_find.AddToPackageInfo("Package", strPackageName);            
            int index = Array.BinarySearch(lst.ToArray(), pl_find, new Comparer());
            if (index >= 0)
            {
                return index;
            }else
            return -1;
        }

        /// <summary>
        /// Takes the key at position intIndex in sorted key order, then looks up its value. An
        /// index out of range throws inside the try, so the error message is printed and null is
        /// returned.
        /// </summary>
        public static CubePackage Find(int intIndex, SortedList<string, CubePackage> dic)
        {
            CubePackage p; //do not new do not assaign rather allocated in another place and ref is returned
            try {
                string k = dic.Keys[intIndex];
                if (!dic.TryGetValue(k, out p)) return null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
            return p;
        }

        /// <summary>
        /// Depends on FindIndex returning -1 as its only not-found value.
        /// </summary>
        public static CubePackage Find(string strPackageName, List<CubePackage> lst)
        {
            int i = CubePackageFinder.FindIndex(strPackageName, lst);
            if(i != -1)
                return lst[i];
            return null;
        }

        /// <summary>
        /// TryGetValue sets p to null when the name is absent, so a missing package comes back as
        /// null.
        /// </summary>
        public static CubePackage Find(string strPackageName, SortedList<string, CubePackage> dic)
        {
            CubePackage p;
            dic.TryGetValue(strPackageName, out p);
            return p;
        }

        /// <summary>
        /// Keeps the packages whose "Status" is "-1", using the Updates predicate.
        /// </summary>
        public static CubePackage[] FindUpdates(List<CubePackage> lstInstalled)
        {
            return Array.FindAll(lstInstalled.ToArray(), new Predicate<CubePackage>(Updates));
        }

        /// <summary>
        /// Applies the same rule as the List overload but reads "Status" straight from
        /// PackageDictionary, so packages with no "Status" entry are skipped.
        /// </summary>
        public static CubePackage[] FindUpdates(SortedList<string, CubePackage> dicInstalled)
        {
            List<CubePackage> upd = new List<CubePackage>();
            CubePackage p;
            string val;
            foreach (string k in dicInstalled.Keys)
            {
                dicInstalled.TryGetValue(k, out p);
                if (p.PackageDictionary.TryGetValue("Status", out val))
                {
                    if (val == "-1")
                        upd.Add(p);
                }
            }
            return upd.ToArray();
        }

        /// <summary>
        /// Exact, case-sensitive string match on "Status", so "-1" gives the same result as
        /// FindUpdates.
        /// </summary>
        public static CubePackage[] FindByStatus(string pStatus, SortedList<string, CubePackage> dicInstalled)
        {
            List<CubePackage> upd = new List<CubePackage>();
            CubePackage p;
            string val;
            foreach (string k in dicInstalled.Keys)
            {
                dicInstalled.TryGetValue(k, out p);
                if (p.PackageDictionary.TryGetValue("Status", out val))
                {
                    if (val == pStatus)
                        upd.Add(p);
                }
            }
            return upd.ToArray();
        }

        /// <summary>
        /// Any package that has the key counts, whatever its value is.
        /// </summary>
        public static CubePackage[] FindByKey(string key, SortedList<string, CubePackage> dicAvailable)
        {
            List<CubePackage> available = new List<CubePackage>();
            CubePackage p;
            foreach (string k in dicAvailable.Keys)
            {
                dicAvailable.TryGetValue(k, out p);
                if (p.PackageDictionary.ContainsKey(key))
                    available.Add(p);
            }
            return available.ToArray();
        }

        /// <summary>
        /// pType picks the test: "start", "end" or "contains". Any other pType gives an empty
        /// array. For example, pName "lib" with package "libfoo" matches "start" and "contains" but
        /// not "end".
        /// </summary>
        public static CubePackage[] FindByPackageName(string pName, string pType, SortedList<string, CubePackage> dicAvailable)
        {
            List<CubePackage> available = new List<CubePackage>();
            CubePackage p;
            string val;
            foreach (string k in dicAvailable.Keys)
            {
                dicAvailable.TryGetValue(k, out p);
                if (p.PackageDictionary.TryGetValue("Package", out val))
                {
                    if (pType == "start")
                    {
                        if (val.StartsWith(pName))
                            available.Add(p);
                    }
                    else if (pType == "end")
                    {
                        if (val.EndsWith(pName))
                            available.Add(p);
                    }
                    else if (pType == "contains")
                    {
                        if (val.Contains(pName))
                            available.Add(p);
                    }
                }
            }
            return available.ToArray();
        }

        /// <summary>
        /// Lowercases both sides, so the match ignores case. For example, strval "Net" matches the
        /// value "network tools".
        /// </summary>
        public static CubePackage[] FindByCategory(string strkey, string strval, SortedList<string, CubePackage> dicAvailable)
        {
           List<CubePackage> available = new List<CubePackage>();
            CubePackage p;
            string val;
            foreach (string k in dicAvailable.Keys)
            {
                dicAvailable.TryGetValue(k, out p);
                if (p.PackageDictionary.TryGetValue(strkey, out val))
                {
                    if (val.ToLower().Contains(strval.ToLower()))
                    {
                        available.Add(p);
                    }
                }
            }
            return available.ToArray();
        }

        /// <summary>
        /// Predicate for FindUpdates: true only when GetValue("Status") equals "-1".
        /// </summary>
        private static bool Updates(CubePackage p)
        {
            if (p.GetValue("Status") == "-1")
                return true;
            else return false;
        }
    }
}
