using UnityEngine;

namespace SUIFW
{
    public class UnityHelper
    {
        /// <summary>
        /// The child at this path or, failing that, the first one of this name anywhere below.
        /// </summary>
        public static Transform FindTheChildNode(GameObject goParent, string childName)
        {
            Transform searchTrans = goParent.transform.Find(childName);
            if (searchTrans != null)
            {
                return searchTrans;
            }
            foreach (Transform trans in goParent.transform)
            {
                searchTrans = FindTheChildNode(trans.gameObject, childName);
                if (searchTrans != null)
                {
                    return searchTrans;
                }
            }
            return null;
        }
    }
}
