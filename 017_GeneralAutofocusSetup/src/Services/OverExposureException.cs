/*
 * Parameterless exception that FindTheFit references for an over-exposure case.
 */
using System;

namespace GeneralAutofocusSetup.Services
{
    public class OverExposureException : Exception
    {
        public OverExposureException()
        {
        }
    }
}
