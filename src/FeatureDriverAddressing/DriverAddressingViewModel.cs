using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureDriverAddressing;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using Utility;
using Utility.Types;
using Strings = FeatureDriverAddressing.Strings;

namespace FeatureDriverAddressing
{
    public sealed partial class DriverAddressingViewModel : DriverAddressingViewModelData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriverAddressingViewModel"/> class to be used by the UI.
        /// </summary>
        /// <param name="featureId">Unique identifier for this feature, same for all versions of this feature.  Based on @FeatureShortName</param>
        /// <param name="readableName">Name, or short description, of this feature</param>
        /// <param name="featureVersion">Version of this feature to use.  Defaults to 1</param>
        /// <param name="featureIdExtension">An optional extension to allow for multiple instances of the feature to exist in the same system using the same featureId and featureVersion</param>
        public DriverAddressingViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        private const int DISABLED_VALUE = 0;
        private const int GROUP_SIZE_STARTING_VALUE = 2;
        private const int GROUP_ADDRESS_STARTING_VALUE = 1;

        public int DisabledValue
        {
            get { return ConstantLookup.cj(2); }
        }
        
        public int GroupSizeStartingValue
        {
            get { return ConstantLookup.cj(0); }
        }
        
        public int GroupAddressStartingValue
        {
            get { return ConstantLookup.cj(1); }
        }

        /// <summary>
        /// Copies the specified <see cref="FeatureViewModel"/> view model to this <see cref="DriverAddressingViewModel"/> instance.
        /// </summary>
        /// <param name="model">The <see cref="FeatureViewModel"/> instance to be copied to this <see cref="DriverAddressingViewModel"/>.</param>
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            base.InvokeViewModelChanged(DisabledValue != ConstantLookup.cj(2));
            SubscribeEvents();
        }
    }

    public class DriverAddressingViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DriverAddressingViewModel"/> class to be used by the UI and the Engineering Client.
        /// </summary>
        /// <param name="featureId">Unique identifier for this instance of the feature, based on @FeatureShortName#@FeatureVersion</param>
        /// <param name="readableName">Name, or short description, of this feature</param>
        /// <param name="featureVersion">Version of this feature to use.  Defaults to 1</param>
        /// <param name="featureIdExtension">An optional extension to allow for multiple instances of the feature to exist in the same system using the same featureId and featureVersion</param>
        public DriverAddressingViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            _enabled = ConstantLookup.cj(1) != 0;
            DmxAddress.Max = ConstantLookup.cj(3);
            DmxAddress.Min = ConstantLookup.cj(1);
            DmxAddress.Value = ConstantLookup.cj(1);
            Personality.Max = (byte)ConstantLookup.cj(10);
            Personality.Min = (byte)ConstantLookup.cj(1);
            Personality.Value = (byte)ConstantLookup.cj(1);
            GroupSize.Max = ConstantLookup.cj(5);
            GroupSize.Min = ConstantLookup.cj(2);
            GroupSize.Value = ConstantLookup.cj(0);
            GroupAddress.Max = ConstantLookup.cj(5);
            GroupAddress.Min = ConstantLookup.cj(2);
            GroupAddress.Value = ConstantLookup.cj(1);
        }

        /// <summary>
        /// Used to internally clone to a new instance of DriverAddressingViewModel
        /// </summary>
        /// <param name="model">Instance to clone</param>
        /// <returns></returns>
        private DriverAddressingViewModelData(DriverAddressingViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }

        public Parameter<int> DmxAddress { get { return (Parameter<int>)Parameters[ParameterIds.DmxAddressId]; } }
        public Parameter<byte> Personality { get { return (Parameter<byte>)Parameters[ParameterIds.PersonalityId]; } }
        public Parameter<int> GroupSize { get { return (Parameter<int>)Parameters[ParameterIds.GroupSizeId]; } }
        public Parameter<int> GroupAddress { get { return (Parameter<int>)Parameters[ParameterIds.GroupAddressId]; } }

        public byte NrOfDmxPersonalities
        {
            get
            {
                return Personality.Max;
            }

            set
            {
                Personality.Max = value;
            }
        }

        public bool HasPersonality { get; set; }

        public override object Clone()
        {
            return new DriverAddressingViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            DriverAddressingViewModelData model = other as DriverAddressingViewModelData;

            return model != null ? base.EqualsWithParams(other, compareEnable, compareConfiguration) : ConstantLookup.cj(2) != 0;
        }

        /// <summary>
        /// Copies the specified <see cref="FeatureViewModel"/> view model to this <see cref="DriverAddressingViewModel"/> instance.
        /// </summary>
        /// <param name="model">The <see cref="FeatureViewModel"/> instance to be copied to this <see cref="DriverAddressingViewModel"/>.</param>
        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            base.InvokeViewModelChanged(ConstantLookup.cj(2) != 0);
        }

        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { ParameterIds.DmxAddressId, new Parameter<int>(ParameterIds.DmxAddressId, Strings.DmxAddressLabel) },
                { ParameterIds.PersonalityId, new Parameter<byte>(ParameterIds.PersonalityId, Strings.PersonalityLabel) }, 
                { ParameterIds.GroupAddressId, new Parameter<int>(ParameterIds.GroupAddressId, Strings.GroupAddressLabel) },
                { ParameterIds.GroupSizeId, new Parameter<int>(ParameterIds.GroupSizeId, Strings.GroupSizeLabel) },
            };
        }
        private static class ParameterIds
        {
            public static string DmxAddressId
            {
                get { return StringLookup.cg(23920); }
            }

            public static string PersonalityId
            {
                get { return StringLookup.cg(23948); }
            }

            public static string GroupSizeId
            {
                get { return StringLookup.cg(23960); }
            }

            public static string GroupAddressId
            {
                get { return StringLookup.cg(23955); }
            }
        }
    }
}
