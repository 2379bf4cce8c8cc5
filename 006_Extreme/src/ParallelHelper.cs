/*
 * Turns a requested maximum degree of parallelism into a processor-capped count or a
 * ParallelOptions instance, and decides whether a workload is large enough to run in parallel. -1
 * means "use all processors" throughout. Sequential is a single shared instance returned whenever
 * a degree of 1 is requested, so callers must not modify it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Extreme
{
    // Helper methods for choosing the degree of parallelism.
    internal static class ParallelHelper
    {
        #region Processor count

        public static int ProcessorCount
        {
            get
            {
                return Environment.ProcessorCount;
            }
        }

        #endregion

        #region Resolve DOP

        /// <summary>
        /// Strict form: -1 maps to the processor count, positive values are capped by it, and 0 or
        /// anything below -1 throws. Example: 16 on an 8-processor machine gives 8.
        /// </summary>
        public static int ResolveDegreeOfParallelism(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism == -1)
            {
                return ProcessorCount;
            }
            else if (maxDegreeOfParallelism >= 1)
            {
                return Math.Min(maxDegreeOfParallelism, ProcessorCount);
            }
            else
            {
                throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            }
        }

        /// <summary>
        /// Lenient form: 0 and every negative value fall back to the processor count instead of
        /// throwing.
        /// </summary>
        public static int LimitDegreeOfParallelism(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism <= 0)
            {
                return ProcessorCount;
            }
            else
            {
                return Math.Min(maxDegreeOfParallelism, ProcessorCount);
            }
        }

        #endregion

        /// <summary>
        /// Created lazily. A new ParallelOptions has MaxDegreeOfParallelism -1, so this instance is
        /// reused only for requests of -1.
        /// </summary>
        private static ParallelOptions defaultOptions = null;
        public static readonly ParallelOptions Sequential = new ParallelOptions() { MaxDegreeOfParallelism = 1 };

        #region ParallelOptions

        /// <summary>
        /// 1 returns the shared Sequential instance and 0 throws here. Other values go to the
        /// ParallelOptions setter, which rejects anything below -1.
        /// </summary>
        public static ParallelOptions CreateOptions(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism == 1)
            {
                return Sequential;
            }
            else if (maxDegreeOfParallelism == 0)
            {
                throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");
            }
            else
            {
                return new ParallelOptions() { MaxDegreeOfParallelism = maxDegreeOfParallelism };
            }
        }

        /// <summary>
        /// With no caller options, 1 gives Sequential, -1 gives the shared default instance, other
        /// nonzero values give a new instance, and 0 gives null. When the caller's options already
        /// have the requested degree they are returned unchanged. Otherwise a copy is made that
        /// keeps their cancellation token and task scheduler and changes only the degree.
        /// </summary>
        public static ParallelOptions GetOptions(int maxDegreeOfParallelism, ParallelOptions options)
        {
            ParallelOptions par = null;

            if (options == null)
            {
                if (maxDegreeOfParallelism == 1)
                {
                    par = Sequential;
                }
                else if (maxDegreeOfParallelism != 0)
                {
                    if (defaultOptions == null)
                    {
                        defaultOptions = new ParallelOptions();
                    }

                    if (defaultOptions.MaxDegreeOfParallelism == maxDegreeOfParallelism)
                    {
                        par = defaultOptions;
                    }
                    else
                    {
                        par = new ParallelOptions() { MaxDegreeOfParallelism = maxDegreeOfParallelism };
                    }
                }
            }
            else
            {
                if (maxDegreeOfParallelism != options.MaxDegreeOfParallelism)
                {
                    par = new ParallelOptions();
                    par.CancellationToken = options.CancellationToken;
                    par.MaxDegreeOfParallelism = maxDegreeOfParallelism;
                    par.TaskScheduler = options.TaskScheduler;
                }
                else
                {
                    par = options;
                }
            }

            return par;
        }

        /// <summary>
        /// Null counts as sequential. -1 counts as parallel because only a degree of exactly 1 is
        /// treated as serial.
        /// </summary>
        public static bool IsParallel(this ParallelOptions options)
        {
            if (options == null)
            {
                return false;
            }
            else
            {
                return options.MaxDegreeOfParallelism != 1;
            }
        }

        /// <summary>
        /// Resolves -1 to the processor count, then requires at least minElementsPerProcessor
        /// elements per thread. Example: degree 4 and a minimum of 1000 need 4000 elements, so 3999
        /// stays sequential.
        /// </summary>
        public static bool ShouldRunInParallel(this ParallelOptions options, long elementCount, long minElementsPerProcessor)
        {
            if (options == null)
            {
                return false;
            }

            int dop = options.MaxDegreeOfParallelism;
            if (dop == -1)
            {
                dop = ProcessorCount;
            }

            if (dop == 1)
            {
                return false;
            }

            return (elementCount >= dop * minElementsPerProcessor);
        }

        #endregion
    }
}
