/*
 * Hands out sequential reference strings from a static counter, starting at "1".
 */
using System;

namespace JaldeMex.EAP.Plugin.Foliotage.Utils
{
    class ReferenceProvider
    {
        private static int currentReference = 0;

        public static String GetNewReference()
        {
            currentReference++;
            return currentReference.ToString();
        }
    }
}
