/*
 * Static helpers that transform a decimal reading through a conversion descriptor, a comparison
 * filter, a state map or a logarithmic curve, and several of them can also run backwards through
 * an inversion flag. ApplyOperation dispatches on the descriptor's type to the scale, arithmetic
 * or bitmask routine and casts the descriptor's parameters to decimal. The filter and map routines
 * report a rejected input by setting a ref bool to false and never set it to true, so its starting
 * value is what a caller sees on success. No method keeps state between calls.
 */
using QuameTix.Enums;
using QuameTix.Protocols.BAC;
using System;

namespace QuameTix
{
    public static class JalvirixMath
    {

        #region Decimal Functions
        /// <summary>
        /// Forward it computes input × 10^param1 × param2 + param3. Inverted it undoes that as
        /// input·m·d − m·d·param3, with m = 10^−param1 and d = 1/param2. Example: input 5, param1
        /// 1, param2 2, param3 3 gives 5·10·2 + 3 = 103. Inverted, 103 gives 103·0.1·0.5 −
        /// 0.1·0.5·3 = 5.15 − 0.15 = 5. A param2 of zero makes the inverted branch throw
        /// DivideByZeroException.
        /// </summary>
        public static decimal EvaluateArithmeticFunction(decimal input, decimal param1, decimal param2, decimal param3, bool isInverted)
        {
            decimal result;
            if (!isInverted)
            {
                double pow = (double)param1;
                // Math.Pow works in double, so the power of ten is cast back to decimal. That cast
                // throws OverflowException when param1 is large enough to leave decimal's range.
                decimal multiplier = (decimal)Math.Pow(10, pow);
                result = (input * multiplier * param2) + param3;
            }
            else
            {
                double pow = (double)param1;
                decimal multiplier = (decimal)Math.Pow(10, -pow);
                decimal div = decimal.One / param2;
                decimal sum = multiplier * div * param3;

                result = (input * multiplier * div) - sum;
            }
            return result;
        }

        /// <summary>
        /// Maps input linearly from [minIn, maxIn] onto [minOut, maxOut]. When inverted, the in and
        /// out bounds are swapped first, so the same formula carries an output value back into the
        /// input range.
        /// </summary>
        public static decimal EvaluateScaleFunction(decimal input, decimal minIn, decimal maxIn, decimal minOut, decimal maxOut, ref bool validResult, bool isInverted)
        {
            decimal result;

            if (isInverted)
            {
                decimal aux = minIn;
                minIn = minOut;
                minOut = aux;

                aux = maxIn;
                maxIn = maxOut;
                maxOut = aux;
            }

            // Input is clamped to the input range before mapping, so an out-of-range reading lands
            // on the nearest output bound. Example: 0..10 onto 0..100 turns 15 into 10 and returns
            // 100.
            if (input < minIn)
            {
                input = minIn;
            }
            else if (input > maxIn)
            {
                input = maxIn;
            }

            // Separate branches keep each difference positive for rising and falling output
            // ranges. Example: 0..10 onto 100..0 with input 2 gives 100 − (2 × 100 / 10) = 80.
            // Equal output bounds return −1. Equal input bounds with distinct output bounds make
            // the division throw DivideByZeroException.
            if (minOut < maxOut)
            {
                result = minOut + ((input - minIn) * (maxOut - minOut) / (maxIn - minIn));
            }
            else if (minOut > maxOut)
            {
                result = minOut - ((input - minIn) * (minOut - maxOut) / (maxIn - minIn));
            }
            else
            {
                result = decimal.MinusOne;
            }

            return result;
        }
        #endregion Decimal Functions

        #region Conversion Function 

        /// <summary>
        /// SCALE passes Param1–Param4 as minIn, maxIn, minOut and maxOut. ARITH passes
        /// Param1–Param3 as exponent, factor and offset. Every other type falls through to the
        /// bitmask routine, with Param1–Param3 as the on, off and xor masks.
        /// </summary>
        public static decimal ApplyOperation(decimal inValue, Conversion opConversion, ref bool validResult, bool isInverted)
        {
            if (opConversion.Type == ConversionType.SCALE)
            {
                return EvaluateScaleFunction(inValue,
                                                      (decimal)opConversion.Param1,
                                                      (decimal)opConversion.Param2,
                                                      (decimal)opConversion.Param3,
                                                      (decimal)opConversion.Param4,
                                                      ref validResult,
                                                      isInverted);
            }
            else if (opConversion.Type == ConversionType.ARITH)
            {
                return EvaluateArithmeticFunction(inValue,
                                                      (decimal)opConversion.Param1,
                                                      (decimal)opConversion.Param2,
                                                      (decimal)opConversion.Param3,
                                                      isInverted);
            }
            return EvaluateLogicalFunction(inValue,
                                                      (decimal)opConversion.Param1,
                                                      (decimal)opConversion.Param2,
                                                      (decimal)opConversion.Param3,
                                                      isInverted);
        }

        /// <summary>
        /// Treats the value as an integer bit field and applies an OR with param1, then an AND with
        /// param2, then an XOR with param3. The order matters, because a bit set by the on mask can
        /// still be cleared by the off mask and then flipped by the xor mask. Example: value 0101,
        /// on 0010, off 1110, xor 1000 gives 0111, then 0110, then 1110 = 14. A fractional input is
        /// truncated by the int cast.
        /// </summary>
        private static decimal EvaluateLogicalFunction(decimal inValue, decimal param1, decimal param2, decimal param3, bool isInverted)
        {
            int value = (int)inValue;
            // Convert.ToInt32 rounds the mask parameters to the nearest integer, with halves going
            // to even, while the value above is truncated by its cast.
            int onMask = Convert.ToInt32(param1);
            int offMask = Convert.ToInt32(param2);
            int xorMask = Convert.ToInt32(param3);
            //ON Mask

            if (onMask != 0)
            {
                value |= onMask;
            }

            //OFF Mask
            if (~offMask != 0)
            {
                // The guard skips only an all-ones mask (−1), which would leave the value
                // unchanged anyway. An off mask of 0 therefore clears every bit.
                value &= offMask;
            }

            if (xorMask != 0)
            {
                value ^= xorMask;
            }

            return value;
        }

        /// <summary>
        /// param1 selects the mode. Mode 0 turns the comparison into 1.0 or 0.0. Mode 1 passes a
        /// matching value and otherwise sets isValidResult to false. Mode 2 passes a matching value
        /// and otherwise substitutes a threshold. param2 selects the comparison, and param3 and
        /// param4 are its thresholds. An unknown operation or mode returns 0.0 and leaves
        /// isValidResult untouched, and a rejected value in mode 1 also returns 0.0.
        /// </summary>
        public static decimal ApplyFilter(decimal inValue, float param1, float param2, float param3, float param4, ref bool isValidResult)
        {
            double di = (double)inValue;

            int op_id = (int)param2;        //param2 stands for the operation id
            int filter_type = (int)param1;  //param1 stands for the filter type

            double di_filtered = 0.0;

            switch (op_id)
            {
                case 0x00: // equal
                    if (filter_type == 0)  //convert to boolean
                    {
                        // The float threshold is widened to double, so equality holds only when
                        // the input converts to exactly that double. As a float, 0.1 is not the
                        // double nearest 0.1, so an input of 0.1m does not match a param3 of 0.1.
                        if (di == param3)
                            di_filtered = 1.0;
                        else
                            di_filtered = 0.0;
                    }
                    else if (filter_type == 1) //filter ignore value
                    {
                        if (di == param3)
                            di_filtered = di;
                        else
                            isValidResult = false;
                    }
                    else if (filter_type == 2) //filter alternative value
                    {
                        if (di == param3)
                            di_filtered = di;
                        else
                            di_filtered = (double)param3;
                    }

                    break;

                case 0x01: // not equal
                    if (filter_type == 0)  //convert to boolean
                    {
                        if (di != param3)
                            di_filtered = 1.0;
                        else
                            di_filtered = 0.0;
                    }
                    else if (filter_type == 1) //filter ignore value
                    {
                        if (di != param3)
                            di_filtered = di;
                        else
                            isValidResult = false;
                    }
                    else if (filter_type == 2) //filter alternative value
                    {
                        if (di != param3)
                            di_filtered = di;
                        else
                            di_filtered = (double)param3;
                    }
                    break;

                case 0x02: // less
                    if (filter_type == 0)  //convert to boolean
                    {
                        // Less-than takes its threshold from param4, whereas equal, not equal and
                        // greater use param3. Example: with param4 = 50, input 70 in mode 2 yields
                        // 50 and input 30 yields 30.
                        if (di < param4)
                            di_filtered = 1.0;
                        else
                            di_filtered = 0.0;
                    }
                    else if (filter_type == 1) //filter ignore value
                    {
                        if (di < param4)
                            di_filtered = di;
                        else
                            isValidResult = false;
                    }
                    else if (filter_type == 2) //filter alternative value
                    {
                        if (di < param4)
                            di_filtered = di;
                        else
                            di_filtered = (double)param4;
                    }
                    break;

                case 0x03: // greater
                    if (filter_type == 0)  //convert to boolean
                    {
                        if (di > param3)
                            di_filtered = 1.0;
                        else
                            di_filtered = 0.0;
                    }
                    else if (filter_type == 1) //filter ignore value
                    {
                        if (di > param3)
                            di_filtered = di;
                        else
                            isValidResult = false;
                    }
                    else if (filter_type == 2) //filter alternative value
                    {
                        if (di > param3)
                            di_filtered = di;
                        else
                            di_filtered = (double)param3;
                    }
                    break;

                case 0x04: // range within
                    if (filter_type == 0)  //convert to boolean
                    {
                        if (param3 <= di && di <= param4)
                            di_filtered = 1.0;
                        else
                            di_filtered = 0.0;
                    }
                    else if (filter_type == 1) //filter ignore value
                    {
                        if (param3 <= di && di <= param4)
                            di_filtered = di;
                        else
                            isValidResult = false;
                    }
                    else if (filter_type == 2) //filter alternative value
                    {
                        // Mode 2 clamps to the nearer bound. Example: with param3 = 10 and param4
                        // = 20, input 5 yields 10 and input 25 yields 20.
                        if (param3 <= di && di <= param4)
                            di_filtered = di;
                        else
                            if (di < param3)
                            di_filtered = (double)param3;
                        else
                            di_filtered = (double)param4;
                    }
                    break;

                case 0x05: // range outof
                    if (filter_type == 0)  //convert to boolean
                    {
                        // Both bounds count as inside. Example: with 10..20, inputs 10 and 20 fail
                        // this test and 9 passes.
                        if (di < param3 || param4 < di)
                            di_filtered = 1.0;
                        else
                            di_filtered = 0.0;
                    }
                    else if (filter_type == 1) //filter ignore value
                    {
                        if (di < param3 || param4 < di)
                            di_filtered = di;
                        else
                            isValidResult = false;
                    }
                    else if (filter_type == 2) //filter alternative value
                    {
                        // In mode 2 any in-range input is replaced by the lower bound, param3.
                        if (di < param3 || param4 < di)
                            di_filtered = di;
                        else
                            di_filtered = (double)param3;
                    }
                    break;
            }

            // The cast back to decimal throws OverflowException when the double lies beyond
            // decimal's range, for example a substituted threshold of float.MaxValue.
            return (decimal)di_filtered;
        }
        #endregion Conversion Function 

        /// <summary>
        /// Looks up a 1-based state index in map.values, so input 1 returns values[0] and input 3
        /// returns values[2]. Fractional, zero, negative or too-large inputs set isValidResult to
        /// false and return 0.
        /// </summary>
        public static decimal ApplyMAP(decimal inValue, BACnetMAPState map, ref bool isValidResult)
        {
            // The decimal remainder is exact, so 2.0m passes and 2.5m is rejected.
            if ((inValue % decimal.One) != decimal.Zero)
            {
                isValidResult = false;
                return decimal.Zero;
            }

            // An input beyond int's range makes this cast throw OverflowException.
            int index = (int)inValue;
            int outValue = 0;

            if (index <= 0)
            {
                isValidResult = false;
                return decimal.Zero;
            }

            // Indexes beyond numberOfElements are rejected, so values[index - 1] stays within the
            // counted elements.
            if (map.numberOfElements < index)
            {
                isValidResult = false;
                return decimal.Zero;
            }

            outValue = map.values[index - 1];
            return outValue;
        }

        /// <summary>
        /// Reverse lookup: returns the 1-based position of the first of the first numberOfElements
        /// values equal to the input, so a duplicate resolves to its lowest position. Example:
        /// values {7, 9, 9} and input 9 return 2. When nothing matches, map.defaultState is
        /// returned and isValidResult is left untouched.
        /// </summary>
        public static decimal ApplyMAPInverted(decimal inValue, BACnetMAPState map, ref bool isValidResult)
        {
            if ((inValue % decimal.One) != decimal.Zero)
            {
                isValidResult = false;
                return decimal.Zero;
            }

            int value = (int)inValue;

            for (int i = 0; i < map.numberOfElements; i++)
            {
                if (map.values[i] == value)
                {
                    return i + 1;
                }
            }

            return map.defaultState;
        }

        /// <summary>
        /// Converts a linear value (0-100) to a logarithmic scale (0-254), or back when inverted.
        /// </summary>
        /// <param name="input">Input value</param>
        /// <param name="minIn">Low value of input</param>
        /// <param name="maxIn">High value of input</param>
        /// <param name="minOut">Low value of output</param>
        /// <param name="maxOut">High value of output</param>
        /// <param name="validResult">Whether or not output result is valid or not</param>
        public static double ApplyLogarithmicScale(decimal input, decimal minIn, decimal maxIn, decimal minOut, decimal maxOut, ref bool validResult, bool isInverted)
        {
            // minIn, maxIn, minOut and maxOut do not enter the calculation. The curve is fixed: 0
            // maps to 0, and the endpoints 100 and 254 correspond in both directions.
            if (isInverted)
            {
                if (input == decimal.Zero)
                {
                    return 0;
                }

                if (input >= 254)
                {
                    return 100;
                }

                // Inverse of the forward curve. Example: 254 gives 10^(253 / 84.333333 − 1) = 10^2
                // = 100, and 85 gives about 10^−0.004 ≈ 0.99.
                return Math.Pow(10, ((((double)input) - 1.0) / 84.333333) - 1);
            }
            else
            {
                // 255 is returned unchanged ahead of the ≥ 100 clamp, which would otherwise turn
                // it into 254.
                if (input == 255)
                {
                    //We detected an incorrect value read.
                    return 255;
                }

                if (input >= 100)
                {
                    return 254;
                }
                if (input == decimal.Zero)
                {
                    return 0;
                }
                // Examples: input 1 gives 85.3333; input 10 gives 85.3333 + 84.3333 = 169.67,
                // which rounds to 170; input 0.1 gives 1. Rounding happens in decimal after the
                // curve is evaluated in double.
                input = (decimal)(85.33330 + (84.3333 * Math.Log10((double)input)));
                return (double)Math.Round(input);
            }
        }
    }
}
