/*
 * Fits a cubic polynomial to sample points by least squares with QR decomposition. It returns the
 * four coefficients rounded to ten decimal places, or all zeros and false when the fit fails.
 */
using System;
using MathNet.Numerics.LinearRegression;

namespace Configurator.Core.Helpers;

public static class MathHelpers
{
    public static bool CalculatePolynomial(double[] xData, double[] yData, out double a0, out double a1, out double a2, out double a3)
    {
        try
        {
            var ret = MathNet.Numerics.Fit.Polynomial(xData, yData, 3, DirectRegressionMethod.QR);

            if (ret.Length != 4)
            {
                a0 = 0;
                a1 = 0;
                a2 = 0;
                a3 = 0;
                return false;
            }

            // Math.NET returns the coefficients lowest power first. This reverses them, so a0 is
            // the x³ coefficient and a3 is the constant term.
            a0 = Math.Round(ret[3], 10);
            a1 = Math.Round(ret[2], 10);
            a2 = Math.Round(ret[1], 10);
            a3 = Math.Round(ret[0], 10);

            return true;
        }
        catch
        {
            // Any exception from the fit, such as mismatched array lengths, is swallowed and
            // reported only through the false return.
            a0 = 0;
            a1 = 0;
            a2 = 0;
            a3 = 0;
            return false;
        }
    }
}
