/*
 * Evaluates boolean expressions with DynamicExpresso against one variable named Device. Its
 * members read connection state, upload support and feature bits from the CurrentDevice given to
 * the constructor, and a null device makes every member report false.
 */
using System;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using DynamicExpresso;

namespace MetadataGenerator
{
    internal class ExpressionEvaluator
    {
        private readonly Interpreter _interpreter;

        public ExpressionEvaluator(CurrentDevice currentDevice)
        {
            _interpreter = new Interpreter();

            // The wrapper is registered once, so an expression such as Device.Online reads the
            // same device for as long as this evaluator lives.
            _interpreter.SetVariable("Device", new DeviceContext(currentDevice));
        }

        public bool EvaluateBool(string expression) => _interpreter.Eval<bool>(expression);

        private sealed class DeviceContext
        {
            private readonly CurrentDevice _currentDevice;

            public DeviceContext(CurrentDevice currentDevice)
            {
                _currentDevice = currentDevice;
            }

            public bool Online => _currentDevice?.Connected ?? false;
            public bool SupportsLvcanFileUpload => _currentDevice?.SupportsLvcanFileUpload ?? false;

            public bool HasFwHwFeatureBits(params int[] bitNumbers)
                => HasFeatureBits(_currentDevice?.FwHwFeatures, bitNumbers);

            public bool HasTetraFeatureBits(params int[] bitNumbers)
                => HasFeatureBits(_currentDevice?.TetraFeatures, bitNumbers);

            private static bool HasFeatureBits<TFeatureBits>(ULongFeatureBitsWrapper<TFeatureBits> features, params int[] bitNumbers)
                where TFeatureBits : Enum
            {
                if (features == null)
                {
                    return false;
                }

                // Every requested bit must be set; a call with no bit numbers gets an empty array,
                // for which TrueForAll yields true.
                return Array.TrueForAll(bitNumbers, features.HasFeature);
            }
        }
    }
}
