/*
 * Turns the difference between two integers into a normal-distribution tail value.
 * GetBellCurveValue scales the difference onto a z range, and Phi approximates the tail to three
 * decimals.
 */
using System;

public class MathUtils {

    public const int NORMAL_DISTRIBUTION_RANGE = 6;

    public static double GetBellCurveValue(int target, int refTarget, float range) {
        // Range is a float, so the division is fractional: a difference equal to range gives z =
        // 6, and half of it gives z = 3.
        return MathUtils.Phi((((target - refTarget) / range) * NORMAL_DISTRIBUTION_RANGE));
    }

    public static double Phi(double z) {
        // constants
        double a1 =  0.254829592;
        double a2 = -0.284496736;
        double a3 =  1.421413741;
        double a4 = -1.453152027;
        double a5 =  1.061405429;
        double p  =  0.3275911;

        // Save the sign of x
        int sign = 1;
        if (z < 0)
            sign = -1;
        z = Math.Abs(z)/Math.Sqrt(2.0);

        // A&S formula 7.1.26
        double t = 1.0/(1.0 + p*z);
        double y = 1.0 - (((((a5*t + a4)*t) + a3)*t + a2)*t + a1)*t*Math.Exp(-z*z);

        // The result is min(cdf, 1 - cdf): z = 0 gives 0.5, and a large |z| tends to 0.
        return Math.Round(0.5 - Math.Abs(0.5 * (1.0 + sign*y) - 0.5), 3);
    }
}
