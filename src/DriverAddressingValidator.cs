/*
 * Applies device properties to a driver addressing view model. The public overload rejects a null
 * model or one of the wrong type. The private overload turns personality on for feature versions
 * above 1 with a default count of one, and uses the device's count instead when the properties
 * supply one.
 */
using DeviceLayerInterface;
using FeatureDriverAddressing;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using DeviceLayerInterface.FeatureProperties;

static class DriverAddressingValidator
{
    private const byte DEFAULT_NR_OF_DMX_PERSONALITIES = 1;

    internal static void ValidateProperties(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        var featureModel = model as DriverAddressingViewModel;

        if (featureModel == null)
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }

        // The as-cast yields null when the properties lack the driver addressing interface, and
        // the private overload then keeps the default count.
        ValidateProperties(properties as IPropertiesDriverAddressing, featureModel);
    }

    private static void ValidateProperties(IPropertiesDriverAddressing properties, DriverAddressingViewModel model)
    {
        // Version 1 models are left untouched, so HasPersonality keeps whatever value it already
        // had.
        if (model.FeatureVersion > 1)
        {
            model.HasPersonality = true;
            model.NrOfDmxPersonalities = DEFAULT_NR_OF_DMX_PERSONALITIES;
            if (properties == null)
            {
                return;
            }
            byte? value = properties.NrOfDmxPersonalities;
            if (value != null)
            {
                model.NrOfDmxPersonalities = value.Value;
            }
        }
    }
}
