using Android.OS;
using System;

namespace BriviTor.ConstantesGlobals
{
    /// <summary>
    /// Maps the running device's SDK level to the upper-case name of its build version code.
    /// </summary>
    class AndroidVersionName
    {
        public String Name()
        {
            // Levels newer than N, and any level not listed, fall to the default and return null,
            // so callers must handle null.
            switch (Convert.ToInt32(Build.VERSION.SdkInt))
            {
                case (int)BuildVersionCodes.Base:
                    return "BASE";
                case (int)BuildVersionCodes.Base11:
                    return "BASE_1_1";
                case (int)BuildVersionCodes.Cupcake:
                    return "CUPCAKE";
                case (int)BuildVersionCodes.Donut:
                    return "DONUT";
                case (int)BuildVersionCodes.Eclair:
                    return "ECLAIR";
                case (int)BuildVersionCodes.Eclair01:
                    return "ECLAIR_0_1";
                case (int)BuildVersionCodes.EclairMr1:
                    return "ECLAIR_MR1";
                case (int)BuildVersionCodes.Froyo:
                    return "FROYO";
                case (int)BuildVersionCodes.Gingerbread:
                    return "GINGERBREAD";
                case (int)BuildVersionCodes.GingerbreadMr1:
                    return "GINGERBREAD_MR1";
                case (int)BuildVersionCodes.Honeycomb:
                    return "HONEYCOMB";
                case (int)BuildVersionCodes.HoneycombMr1:
                    return "HONEYCOMB_MR1";
                case (int)BuildVersionCodes.HoneycombMr2:
                    return "HONEYCOMB_MR2";
                case (int)BuildVersionCodes.IceCreamSandwich:
                    return "ICE_CREAM_SANDWICH";
                case (int)BuildVersionCodes.IceCreamSandwichMr1:
                    return "ICE_CREAM_SANDWICH_MR1";
                case (int)BuildVersionCodes.JellyBean:
                    return "JELLY_BEAN";
                case (int)BuildVersionCodes.JellyBeanMr1:
                    return "JELLY_BEAN_MR1";
                case (int)BuildVersionCodes.JellyBeanMr2:
                    return "JELLY_BEAN_MR2";
                case (int)BuildVersionCodes.Kitkat:
                    return "KITKAT";
                case (int)BuildVersionCodes.Lollipop:
                    return "LOLLIPOP";
                case (int)BuildVersionCodes.LollipopMr1:
                    return "LOLLIPOP_MR1";
                case (int)BuildVersionCodes.M:
                    return "M";
                case (int)BuildVersionCodes.N:
                    return "N";
                default:
                    return null;
            }
        }
    }
}
