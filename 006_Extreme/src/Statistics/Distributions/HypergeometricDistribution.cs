using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.Random;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.Distributions;
using Random = System.Random;

/// <summary>
/// Represents a hypergeometric distribution.
/// </summary>
/// <remarks>
/// A hypergeometric distribution describes the probability distribution of outcomes in a sample
/// drawn from a population. It applies when there are two outcomes such that the probability  of draws
/// changes when the number of desired outcomes changes.<para/>
/// This implementation of the distribution uses the palette of urns notation. That is,
/// the distribution is built from two urns, one with tagged balls, the other with untagged
/// balls. A specific number of samples (i.e. balls) are taken. The probability for a specific
/// number of tagged balls being part of the sample is then that given by the probability function.
/// </remarks>
/// <seealso cref="DiscreteDistribution"/>
[Serializable]
[System.Diagnostics.DebuggerDisplay("Tagged={TaggedPopulation}, untagged={UntaggedPopulation}, number of samples={NumberOfSamples}")]
public class HypergeometricDistribution : DiscreteDistribution {

  /// <summary>
  /// Number of tagged individuals; never negative and never more than the population minus
  /// untagged, checked in the constructor.
  /// </summary>
  private int tagged;
  private int untagged;
  private int samples;

  // Variables for random generation
  private double W;
  private double P;
  private double P1;
  private double P2;
  private double P3;
  private double XL;
  private double XR;
  private double LAMDL;
  private double LAMDR;
  private double A;

  /// <summary>
  /// Creates a new instance of a hypergeometric distribution.
  /// </summary>
  /// <param name="taggedPopulation">Number of tagged individuals in the population.</param>
  /// <param name="untaggedPopulation">Number of untagged individuals in the population.</param>
  /// <param name="samples">Number of samples taken from the population.</param>
  public HypergeometricDistribution(int taggedPopulation, int untaggedPopulation, int samples) {
    CF.O(taggedPopulation, 0, "taggedPopulation");
    CF.O(untaggedPopulation, 0, "untaggedPopulation");
    CF.O(samples, 0, "samples");

    // The sample can't exceed the whole population, or no valid outcome exists. For example, 3
    // tagged, 4 untagged and 8 samples throws.
    if (samples > taggedPopulation + untaggedPopulation) {
      throw new ArgumentOutOfRangeException(nameof(samples));
    }

    this.tagged = taggedPopulation;
    this.untagged = untaggedPopulation;
    this.samples = samples;
  }

  /// <summary>
  /// Generates one sample from the distribution.
  /// </summary>
  /// <remarks>
  /// This method is a shorthand for creating a new hypergeometric distribution and generating
  /// a single random number from it. Because the HRUA method is used to generate
  /// the random number, this method is faster than one would expect.
  /// </remarks>
  /// <param name="random">Random number generator to use.</param>
  /// <param name="taggedPopulation">Number of tagged objects in the population.</param>
  /// <param name="untaggedPopulation">Number of untagged objects in the population.</param>
  /// <param name="samples">Number of samples taken from the population.</param>
  public static int Sample(
    Random random,
    int taggedPopulation,
    int untaggedPopulation,
    int samples) {

    CF.O(random, nameof(random));

    // Each call builds a new distribution, so the sampler setup runs every time.
    return new HypergeometricDistribution(taggedPopulation, untaggedPopulation, samples).
      Sample(random);
  }

  /// <summary>
  /// Gets the probability mass for a given number of tagged individuals.
  /// </summary>
  public override double Probability(int n) {
    if (n > tagged) { return 0.0; }
    if (n > samples) { return 0.0; }
    // When the sample exceeds the untagged count, at least samples - untagged of the drawn items
    // must be tagged. For example, 5 tagged, 2 untagged and 6 samples makes n below 4 impossible.
    if (samples > this.untagged && (n + this.untagged) < samples) { return 0.0; }

    // The product is worked in log space so that large binomial coefficients do not overflow
    // before the division.
    return Math.Exp(
      Special.LogCombinations(this.tagged, n) +
      Special.LogCombinations(this.untagged, samples - n) -
      Special.LogCombinations(this.tagged + this.untagged, samples));
  }

  /// <summary>
  /// Gets the cumulative probability for finding up to a number of tagged
  /// individual.
  /// </summary>
  /// <param name="n">Number of tagged individuals.</param>
  public override double DistributionFunction(int n) {
    if (n < 0) {
      return 0;
    } else {
      if (n >= this.samples) {
        return 1.0;
      } else {
        // Sums toward the mode from whichever side is shorter. Below about the mode, terms are
        // added downward from n. Above it, the upper tail from n+1 is summed and subtracted from
        // 1.
        if (n < (this.samples + 1.0) * (this.tagged + 1.0) / (this.tagged + this.untagged + 2.0)) {
          // Calculate downwards
          double p = Math.Exp(
            Special.LogCombinations(this.tagged, n) +
            Special.LogCombinations(this.untagged, this.samples - n) -
            Special.LogCombinations(this.tagged + this.untagged, this.samples));
          double z = p;

          int k = n;
          // The loop stops once the next term is below double epsilon relative to the running sum.
          // Terms shrink away from the mode, so the rest can't change the result.
          while ((p / z) > 2.220446049250313e-16) {
            // The term ratio P(k-1)/P(k) = k(untagged-samples+k) / ((tagged-k+1)(samples-k+1)). It
            // reaches zero at the lowest feasible k, which ends the loop.
            p *= (k) * (k + 0.0 + this.untagged - this.samples);
            p /= (this.tagged - k + 1.0) * (this.samples + 1.0 - k);
            z += p;
            k--;
          }

          return z;
        } else {
          // Calculate upwards
          n++;

          double p = Math.Exp(
            Special.LogCombinations(this.tagged, n) +
            Special.LogCombinations(this.untagged, this.samples - n) -
            Special.LogCombinations(this.tagged + this.untagged, this.samples));

          double z = p;

          int k = n + 1;
          while ((p / z) > 2.220446049250313e-16) {
            // The inverse term ratio steps upward. It becomes zero once k passes tagged or
            // samples.
            p /= k * (k + 0.0 + this.untagged - this.samples);
            p *= (this.tagged - k + 1.0) * (this.samples + 1.0 - k);
            z += p;
            k++;
          }

          return 1.0 - z;
        }
      }

    }
  }

  /// <summary>
  /// Generates a random variable.
  /// </summary>
  /// <param name="random">Random number generator used.</param>
  /// <remarks>
  /// Algorithm HRUA is used to generate the random number.
  /// </remarks>
  public override int Sample(Random random) {
    CF.O(random, nameof(random));

    bool CheckStepByStep;
    bool CheckWithoutStepByStep;
    bool FirstCall;

    int taggeds = this.tagged,
        untaggeds = this.untagged,
        ransacks = this.samples;



    // The constructor already blocks these cases. The check guards against fields that were set
    // some other way.
    if ((taggeds < 0) || (untaggeds < 0) || (ransacks < 0) || (ransacks > taggeds + untaggeds)) {
      return -1; // Error
    }

    CheckStepByStep = true;
    CheckWithoutStepByStep = true;
    FirstCall = true;

    double xsum = taggeds + untaggeds;

    int xl,   // Size of the smaller population
        xr;   // Size of the larger population

    // The sampler works on the smaller urn, then maps the count back to the tagged count at the
    // end.
    if (taggeds <= untaggeds) {
      xl = taggeds;
      xr = untaggeds;
    } else {
      xl = untaggeds;
      xr = taggeds;
    }

    int n;    // Number of samples, reduced by symmetry
    // Drawing more than half the population is the mirror of drawing the rest. Reducing n to at
    // most half keeps the search short. For example, 10 items with 7 drawn works as 3 drawn.
    if ((ransacks + ransacks) >= xsum) {
      n = (int)xsum - ransacks;
    } else {
      n = ransacks;
    }

    // This approximates the mode of the reduced distribution. With n=3, xl=4 and xsum=10 it gives
    // (4*5)/12, which truncates to 1.
    int kstart = (int)((n + 1.0) * (xl + 1.0) / (xsum + 2.0));    // mode

    int kpt;   // Upper bound of the range for count
    int kmin = Math.Max(0, n - xr);  // Lower bound of the range for count
    kpt = Math.Min(xl, n);

    double dk;

    double u;
    int k;

    // Only one count fits the bounds, so no random number is consumed.
    if (kmin == kpt) {
      // Only one value is possible
      k = kpt;
    } else if ((kstart - kmin) < 10) {
      // Inversion start

      if (FirstCall | CheckStepByStep) {
        if (n < xr) {
          // This is P(k=kmin) scaled by e^57.56 (about 1e25). It matches the 1e25 scale on the
          // uniform, so the search is done in scaled units without underflow.
          W = Math.Exp(57.56462733 + Special.LogFactorial(xr) + Special.LogFactorial(xl + xr - n) - Special.LogFactorial(xr - n) - Special.LogFactorial(xl + xr));   // Start at point 0
        } else {
          W = Math.Exp(57.56462733 + Special.LogFactorial(xl) + Special.LogFactorial(n) - Special.LogFactorial(n - xr) - Special.LogFactorial(xl + xr));   // Start at point N - mr
        }
      }

      bool tooFar;
      do {
        // Generation loop. 1.e25 is an upper bound for the cdf
        P = W;
        k = kmin;
        u = random.NextDouble() * 1.0e25;
        tooFar = false;

        // This is sequential inversion. It subtracts each point probability from u until u falls
        // inside one. If rounding carries k past the upper bound, it restarts with a new uniform.
        while (u > P) {
          // Step by step search
          u = u - P;
          P = P * (xl - k) * (n - k);
          k++;
          P = P / k / (xr - n + k);

          if (k > kpt) {
            tooFar = true;
            break;
          }
        }
      } while (tooFar);

    } else {
      // Hypergeometric inversion at the mode

      if (FirstCall | CheckWithoutStepByStep) {
        // This is the standard deviation of the reduced hypergeometric. It sets the width of the
        // rectangular central region, about 1.5 standard deviations each side of the mode.
        double s = Math.Sqrt((xsum - n) * n * xl * xr / (xsum - 1) / xsum / xsum);

        // Compute more parameters
        dk = (int)(1.5 * s) + 0.5;
        XL = kstart - dk + 0.5;
        XR = kstart + dk + 0.5;
        // A is the log of the product of factorials at the mode. Tail and acceptance densities are
        // taken relative to it, so values stay near 1.
        A = Special.LogFactorial(kstart) + Special.LogFactorial(xl - kstart) + Special.LogFactorial(n - kstart) + Special.LogFactorial(xr - n + kstart);
        double kl = Math.Exp(A - Special.LogFactorial((int)XL) - Special.LogFactorial((int)(xl - XL)) - Special.LogFactorial((int)(n - XL)) - Special.LogFactorial((int)(xr - n + XL)));
        double kr = Math.Exp(A - Special.LogFactorial((int)(XR - 1)) - Special.LogFactorial((int)(xl - XR + 1)) - Special.LogFactorial((int)(n - XR + 1)) - Special.LogFactorial((int)(xr - n + XR - 1)));
        // These are the decay rates of the exponential tails that dominate the distribution beyond
        // XL and XR. They come from the term ratio at each edge.
        double lamdl = -Math.Log(XL * (xr - n + XL) / (xl - XL + 1) / (n - XL + 1));
        double lamdr = -Math.Log((xl - XR + 1) * (n - XR + 1) / XR / (xr - n + XR));
        LAMDL = lamdl;
        LAMDR = lamdr;

        // P1, P2 and P3 are the cumulative areas of the rectangle, the left tail and the right
        // tail. A uniform scaled to P3 picks the region.
        P1 = 2 * dk;
        P2 = P1 + kl / lamdl;
        P3 = P2 + kr / lamdr;
      }

      do {
        double U = random.NextDouble();
        double V = random.NextDouble();

        u = U * P3;

        if (u < P1) {       // Rectangular region
          k = (int)(XL + u);
        } else if (u <= P2) {   // Left exponential tail
          k = (int)(XL + Math.Log(V) / LAMDL);

          // Tail draws outside the feasible count range can't occur in the real distribution, so
          // they are rejected and redrawn.
          if (k < kmin) {        // Reject the value
            continue;
          }

          // V is rescaled to the height of the hat function at k. This lets it be compared with
          // the density ratio F.
          V *= (u - P1) * LAMDL;
        } else {    // Right exponential tail
          k = (int)(XR - Math.Log(V) / LAMDR);

          if (k > kpt) {         // Reject the value
            continue;
          }

          V *= (u - P2) * LAMDR;  // Accept on condition
        }

        // Accept / middle part
        if ((kstart < 100) || (k <= 50)) {
          // Random variate is small: Evaluate the probability by the true
          // definition, computing the ratio F(k)/F(kstart)
          double F = 1.0;

          if (kstart < k) {
            for (double i = kstart + 1; i <= k; i++) {
              F = F * (xl - i + 1) * (n - i + 1) / (xr - n + i) / i;
            }
          } else if (kstart > k) {
            for (double i = k + 1; i <= kstart; i++) {
              F = F * i * (xr - n + i) / (xl - i + 1) / (n - i + 1);
            }
          }

          if (V <= F) {          // Acceptance
            break;
          } else {                // Rejection
            continue;
          }
        }

        // Random variates are large: Quick acceptance test
        // Computing squeeze functions
        double y = k;
        double k1 = y + 1;
        double f1 = y - kstart;
        double z1 = xl - y + 1;
        double w1 = n - y + 1;
        double z2 = xr - n + k1;
        double r = -f1 / k1;
        double ll = f1 / z1;
        double kr2 = f1 / w1;
        double x1 = -f1 / z2;
        double c = z1 * w1 / (k1 * z2) - 1;
        double t;
        if (c < 0) {
          t = 1 + c;
        } else {
          t = 1;
        }
        // This is a truncated series for log(1+c) used in the squeeze bounds. d1 subtracts the
        // fourth-order error term to give a lower bound.
        double s1 = c * (1 + c * (-0.5 + c / 3));
        double d1 = s1 - 0.25 * c * c * c * c / t;

        // Limits for the acceptance region
        double x2l = kstart + 0.5;
        double x3 = xl - kstart + 0.5;
        double x4 = n - kstart + 0.5;
        double x5 = xr - n + x2l;

        // Squeeze computations
        double c1 = y * s1 - kstart * d1 + 0.0034 + x2l * r * (1 + r * (-0.5 + r / 3)) + x3 * ll * (1 + ll * (-0.5 + ll / 3)) + x4 * kr2 * (1 + kr2 * (-0.5 + kr2 / 3)) + x5 * x1 * (1 + x1 * (-0.5 + x1 / 3));

        double LogV = Math.Log(V);
        // Above the upper squeeze, log V can't lie under the density, so k is rejected without
        // evaluating log-gamma.
        if (LogV > c1) {
          // Acceptance squeeze reject
          continue;
        }

        double r2l = x2l * r * r * r * r;
        if (r < 0) {
          r2l /= (1 + r);
        }
        double l2 = x3 * ll * ll * ll * ll;
        if (ll < 0) {
          l2 /= (1 + ll);
        }
        double r2 = x4 * kr2 * kr2 * kr2 * kr2;
        if (kr2 < 0) {
          r2 /= (1 + kr2);
        }
        double x22 = x5 * x1 * x1 * x1 * x1;

        // Below the lower squeeze, k is accepted at once. Between the squeezes, the exact log
        // density is evaluated for the final test.
        if (LogV < (c1 - 0.25 * (r2l + l2 + r2 + x22) + (y + kstart) * (d1 - s1) - 0.0078)) {
          // Pre-squeeze passed
          break;
        }

        // Confirm with the exact density
        if (LogV <= A - Special.LogGamma(1 + k) - Special.LogGamma(1 + xl - k) - Special.LogGamma(1 + n - k) - Special.LogGamma(1 + xr - n + k)) {
          // Accept
          break;
        } else {
          // Reject
          continue;
        }

      } while (true);

    }

    // Undoes the two reductions. The first maps the complement of the sample, and the second maps
    // the smaller urn back to the tagged urn.
    if ((ransacks + ransacks) >= (xsum)) {
      if (taggeds > untaggeds) {
        k = ransacks - untaggeds + k;
      } else {
        k = taggeds - k;
      }
    } else {
      if (taggeds > untaggeds) {
        k = ransacks - k;
      }
    }

    return k;
  }

  /// <summary>
  /// Gets the histogram that can be expected according to the distribution
  /// for a given number of samples.
  /// </summary>
  /// <param name="numberOfSamples">The number of samples.</param>
  public Histogram<int> GetExpectedHistogram(double numberOfSamples) {
    // The upper bound is exclusive, so it covers every count from 0 up to the largest feasible
    // count.
    return GetExpectedHistogram(0, Math.Min(this.tagged, this.samples) + 1, numberOfSamples);
  }

  /// <summary>
  /// Returns a string that represents the distribution parameters
  /// as in the notation HG(...,...,...), with the total number of individuals, the number
  /// of tagged individuals and the number of samples.
  /// </summary>
  public override string ToString() {
    return string.Format("HG({0},{1},{2})", this.tagged + this.untagged, this.tagged, this.samples);
  }

  /// <summary>
  /// Gets the number of tagged individuals in the population.
  /// </summary>
  public int TaggedPopulation { get { return this.tagged; } }

  /// <summary>
  /// Gets the number of untagged individuals in the population.
  /// </summary>
  public int UntaggedPopulation { get { return this.untagged; } }

  /// <summary>
  /// Gets the number of samples taken.
  /// </summary>
  public int NumberOfSamples { get { return this.samples; } }

  /// <inheritdoc/>
  public override double Mean {
    get {
      return (tagged * (double)this.samples) / ((double)this.tagged + this.untagged);
    }
  }

  /// <inheritdoc/>
  public override double Variance {
    get {
      double n = this.tagged + this.untagged;
      return samples * (double)this.tagged * this.untagged * (n - this.samples) / ((n * n) * (n - 1));
    }
  }

  /// <inheritdoc/>
  public override double Skewness {
    get {
      // The population minus 2 is in the denominator. A population of 2 divides by zero.
      return ((this.untagged - this.tagged) * (double)(this.untagged + this.tagged - 2 * this.samples)) / (this.tagged + this.untagged - 2) * Math.Sqrt((this.tagged + this.untagged - 1) / (tagged * (double)this.untagged * samples * (this.tagged + this.untagged - this.samples)));
    }
  }

  /// <inheritdoc/>
  public override double Kurtosis {
    get {
      double n = this.tagged + this.untagged;
      return -3 + (-1 + n) * n * n * (n * (1 + n) - 6 * (n - this.samples) * this.samples + 3.0 * this.tagged * this.untagged * (n * n * (-2 + this.samples) + 6 * (n - this.samples) * this.samples - n * this.samples * this.samples) / (n * n)) / (this.tagged * (double)this.untagged * (-3 + n) * (-2 + n) * (n - this.samples) * samples);
    }
  }
}
