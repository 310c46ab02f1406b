/*
 * Empty subclass that inherits all of AEBannerAd's behaviour without changes.
 */
using WeltaVex.Advertising.Models;
using LitJson;
using UnityEngine;

namespace WeltaVex.Advertising.Provider
{
    internal class AETriangleAd : AEBannerAd
    {
        public AETriangleAd()
        {

        }
    }
}
