/*
 * Maps the running device's API level to the upper-case name of its Android version constant; for
 * example, a device on API level 21 gives "LOLLIPOP" and one on level 24 gives "N".
 */
using Android.OS;
using System;

namespace BriviTor.ConstantesGlobals
{
    class AndroidVersionName
    {
        public String Name()
        {
            // One case for each version constant from Base up to N, in order, each returning the
            // constant's name with words joined by underscores.
            switch (Build.VERSION.SdkInt)
            {
                case BuildVersionCodes.Base:
                    return "BASE";
                case BuildVersionCodes.Base11:
                    return "BASE_1_1";
                case BuildVersionCodes.Cupcake:
                    return "CUPCAKE";
                case BuildVersionCodes.Donut:
                    return "DONUT";
                case BuildVersionCodes.Eclair:
                    return "ECLAIR";
                case BuildVersionCodes.Eclair01:
                    return "ECLAIR_0_1";
                case BuildVersionCodes.EclairMr1:
                    return "ECLAIR_MR1";
                case BuildVersionCodes.Froyo:
                    return "FROYO";
                case BuildVersionCodes.Gingerbread:
                    return "GINGERBREAD";
                case BuildVersionCodes.GingerbreadMr1:
                    return "GINGERBREAD_MR1";
                case BuildVersionCodes.Honeycomb:
                    return "HONEYCOMB";
                case BuildVersionCodes.HoneycombMr1:
                    return "HONEYCOMB_MR1";
                case BuildVersionCodes.HoneycombMr2:
                    return "HONEYCOMB_MR2";
                case BuildVersionCodes.IceCreamSandwich:
                    return "ICE_CREAM_SANDWICH";
                case BuildVersionCodes.IceCreamSandwichMr1:
                    return "ICE_CREAM_SANDWICH_MR1";
                case BuildVersionCodes.JellyBean:
                    return "JELLY_BEAN";
                case BuildVersionCodes.JellyBeanMr1:
                    return "JELLY_BEAN_MR1";
                case BuildVersionCodes.JellyBeanMr2:
                    return "JELLY_BEAN_MR2";
                case BuildVersionCodes.Kitkat:
                    return "KITKAT";
                case BuildVersionCodes.Lollipop:
                    return "LOLLIPOP";
                case BuildVersionCodes.LollipopMr1:
                    return "LOLLIPOP_MR1";
                case BuildVersionCodes.M:
                    return "M";
                case BuildVersionCodes.N:
                    return "N";
                // Any level after N yields null, so callers have to handle a missing name.
                default:
                    return null;
            }
        }
    }
}
