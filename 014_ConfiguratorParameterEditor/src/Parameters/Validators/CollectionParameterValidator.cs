/*
 * Validates a parameter whose metadata carries a collection configuration. The value is first
 * checked by the ordinary validator for the parameter's type. If the collection has a mask, the
 * value is then parsed as an integer and must be one of the bit positions set in the hex mask.
 * Otherwise the value must match one of the collection items' values. With TryToFixValue, a value
 * outside the mask or collection is replaced instead of failing. GetAllowedValues turns the mask
 * into bit indexes, ValidateByMask checks the value against them, and ModifyToMaxAllowedMaskValue
 * chooses a replacement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;
using JetBrains.Annotations;

namespace Configurator.ParameterEditor.Parameters.Validators;

internal class CollectionParameterValidator : ParameterValidator
{
    /// <summary>
    /// Returning true makes the base CanValidate accept only metadata that has a CollectionConfig.
    /// </summary>
    protected override Boolean IsCollectionValidator => true;

    protected override Result ValidateImpl(ParameterMetadata parameterMetadata, ref String value, ValidatorOptions options)
    {
        // Every later step dereferences CollectionConfig, so a null config is rejected here before
        // any of them run.
        EnsureThat.EnsureArg6.IsNotNull(parameterMetadata.CollectionConfig, null, "parameterMetadata.CollectionConfig");
        // The type validator may rewrite value when fixing is allowed, so the mask and collection
        // checks below see the rewritten value.
        Result validateResult = ParameterValidatorsFacade.GetValidatorForType(parameterMetadata.ParameterType)
            .Validate(parameterMetadata, ref value!, options);
        if (validateResult.IsFailure)
        {
            return validateResult;
        }

        if (!String.IsNullOrEmpty(parameterMetadata.CollectionConfig!.Mask))
        {
            Int32 numericValue = 0;
            // An empty value skips parsing and leaves numericValue at 0, so it is checked against
            // the mask as 0.
            if (value.Length != 0 && !Int32.TryParse(value, out numericValue))
            {
                return Result.Fail(PrefixMessageWithParameterDisplayString(parameterMetadata, options, $"Mask `{value}` is not integer."));
            }

            return ValidateByMask(parameterMetadata, numericValue, ref value, options);
        }

        // A ref parameter cannot be captured by a lambda, so the value is copied into a local for
        // Exists.
        String localValue = value;
        Boolean containsValue = parameterMetadata.CollectionConfig.CollectionItems!.Exists(item => item.Value.Equals(localValue));
        // The fix flag is tested before AllowValuesNotInCollection, so fixing wins when both are
        // set. The value becomes the last item's value, or "0" if that value is null.
        if (options.HasFlag(ValidatorOptions.TryToFixValue) && !containsValue)
        {
            value = parameterMetadata.CollectionConfig.CollectionItems.Last()?.Value ?? "0";
            return Result.Ok();
        }

        if (!options.HasFlag(ValidatorOptions.AllowValuesNotInCollection) && !containsValue)
        {
            return Result.Fail(
                PrefixMessageWithParameterDisplayString(parameterMetadata, options, $"Value `{value}` does not exist in collection {parameterMetadata.CollectionConfig.Name}."));
        }

        return Result.Ok();
    }

    /// <summary>
    /// An empty list of allowed bits, from a "00" or all-zero mask, lets any value through.
    /// </summary>
    private static Result ValidateByMask(ParameterMetadata parameterMetadata, Int32 numericValue, [NotNull] ref String value, ValidatorOptions options)
    {
        List<Int32> mask = GetAllowedValues(parameterMetadata.CollectionConfig!.Mask);
        if (!mask.Exists(a => a == numericValue) && mask.Any())
        {
            if (options.HasFlag(ValidatorOptions.TryToFixValue))
            {
                ModifyToMaxAllowedMaskValue(parameterMetadata, mask, ref value!);
                return Result.Ok();
            }

            return Result.Fail(PrefixMessageWithParameterDisplayString(parameterMetadata, options,
                $"Value `{numericValue}` is not allowed by the mask `{parameterMetadata.CollectionConfig.Mask}`"));
        }

        return Result.Ok();
    }

    /// <summary>
    /// Picks the replacement for a value the mask rejects. If the last collection item has
    /// ValueComponents, its Value is used. Otherwise that item's value is read as a bit index n,
    /// and the largest mask entry not above 2^(n+1)-1 is chosen. For example, n = 3 gives 15, so
    /// the mask [0, 2, 5, 20] yields 5. If no entry qualifies, LastOrDefault gives 0. A null or
    /// non-integer item value leaves value unchanged.
    /// </summary>
    private static void ModifyToMaxAllowedMaskValue(ParameterMetadata parameterMetadata, List<Int32> mask, ref String value)
    {
        if (parameterMetadata.CollectionConfig!.CollectionItems?.Last()?.ValueComponents != null)
        {
            value = parameterMetadata.CollectionConfig.CollectionItems?.Last()?.Value ?? "0";
            return;
        }

        String? valueString = parameterMetadata.CollectionConfig.CollectionItems?.Last()?.Value;
        if (valueString is null)
        {
            return;
        }

        if (!Int32.TryParse(valueString, out Int32 maxValueAllowed))
        {
            return;
        }

        Double maxValue = Math.Pow(2, maxValueAllowed + 1) - 1;
        value = mask.LastOrDefault(m => m <= maxValue).ToString();
    }

    /// <summary>
    /// Returns the indexes of the bits set in the hex mask, read as one big-endian number. For
    /// example, "0105" gives bytes [0x01, 0x05], reversed to [0x05, 0x01], which yields [0, 2, 8].
    /// Convert.ToByte throws on a non-hex pair.
    /// </summary>
    private static List<Int32> GetAllowedValues(String? mask)
    {
        var result = new List<Int32>();
        if (String.IsNullOrEmpty(mask))
        {
            return result;
        }

        if (String.Equals(mask, "00", StringComparison.Ordinal))
        {
            return result;
        }

        // An odd-length mask gets a zero inserted before its first digit so it splits into whole
        // bytes. For example "ABC" becomes "0ABC".
        if (mask.Length % 2 > 0)
        {
            mask = mask.Insert(0, "0");
        }

        Byte[] numberBytes = Enumerable.Range(0, mask.Length)
            .Where(x => x % 2 == 0)
            .Select(x => Convert.ToByte(mask.Substring(x, 2), 16))
            .ToArray();

        // Reversing puts the least significant byte first, so each BitArray index equals the bit
        // position in the hex number.
        if (BitConverter.IsLittleEndian)
        {
            numberBytes = numberBytes.Reverse().ToArray();
        }

        var bits = new BitArray(numberBytes);
        Int32[] numbers = bits.Cast<Boolean>()
            .Select(bit => bit ? 1 : 0)
            .ToArray();

        // Positions are added in ascending order, and ModifyToMaxAllowedMaskValue relies on this
        // when LastOrDefault picks the largest qualifying entry.
        Int32 i = 0;
        foreach (Int32 n in numbers)
        {
            if (n == 1)
            {
                result.Add(i);
            }

            i++;
        }

        return result;
    }
}
