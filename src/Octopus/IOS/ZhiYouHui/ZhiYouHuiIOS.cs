/*
 * A singleton whose Init and MIX methods only write their names to the Unity log; arguments are
 * ignored and no state is kept, so calls may come in any order.
 */
using UnityEngine;
using Octopus.Common;

namespace Octopus.IOS.ZhiYouHui
{
    public class ZhiYouHuiIOS : OctopusSingleton<ZhiYouHuiIOS>
    {
        public ZhiYouHuiIOS()
        {
        }
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Init()
        {
            Debug.Log("ZhiYouHuiIOS:Init");
        }

        /// <summary>
        /// appId is ignored and the message matches the parameterless overload, so the log cannot
        /// tell the two apart.
        /// </summary>
        public void Init(string appId)
        {
            Debug.Log("ZhiYouHuiIOS:Init");
        }

        public void PreloadMIX(string placeName)
        {
            Debug.Log("ZhiYouHuiIOS:PreloadMIX");
        }

        public void ShowMIX(string placeName)
        {
            Debug.Log("ZhiYouHuiIOS:ShowMIX");
        }

        public void DimissMIX()
        {
            Debug.Log("ZhiYouHuiIOS:DimissMIX");
        }
    }
}
