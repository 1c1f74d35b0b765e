// Stand-in for the host's FeatureGenerics view model base and its parameters: the values a feature
// shows for editing, each with its range, and the change event that the host listens to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    public abstract class FeatureViewModel
    {
        protected bool _enabled;

        protected FeatureViewModel(string featureId, string readableName, int featureVersion, int? featureIdExtension)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        public event EventHandler<bool> ViewModelChanged;

        public string FeatureId { get; }
        public string ReadableName { get; }
        public int FeatureVersion { get; }
        public int? FeatureIdExtension { get; }
        public Dictionary<string, Parameter> Parameters { get; protected set; }

        /// <summary>Valid while each parameter's value lies within its range.</summary>
        public bool IsValid
        {
            get { return Parameters.Values.All(p => p.IsWithinRange); }
        }

        public bool Validate()
        {
            return IsValid;
        }

        public abstract void InitializeParameterDictionary();
        public abstract object Clone();
        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        public virtual void Copy(FeatureViewModel model)
        {
            _enabled = model._enabled;
            foreach (var parameter in model.Parameters)
            {
                Parameters[parameter.Key].CopyFrom(parameter.Value);
            }
        }

        public bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            if (compareEnable && _enabled != other._enabled)
            {
                return false;
            }
            return !compareConfiguration || Parameters.All(p => p.Value.ValueEquals(other.Parameters[p.Key]));
        }

        protected void InvokeViewModelChanged(bool value)
        {
            ViewModelChanged?.Invoke(this, value);
        }
    }

    public abstract class Parameter
    {
        protected Parameter(string id, string label)
        {
            Label = label;
        }

        public event EventHandler ValueChanged;

        public string Label { get; }
        internal abstract bool IsWithinRange { get; }
        internal abstract void CopyFrom(Parameter other);
        internal abstract bool ValueEquals(Parameter other);

        protected void OnValueChanged()
        {
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Parameter<T> : Parameter where T : IComparable<T>
    {
        private T _value;

        public Parameter(string id, string label) : base(id, label)
        {
        }

        public T Value
        {
            get { return _value; }
            set
            {
                if (!EqualityComparer<T>.Default.Equals(_value, value))
                {
                    _value = value;
                    OnValueChanged();
                }
            }
        }

        public T Min { get; set; }
        public T Max { get; set; }

        internal override bool IsWithinRange
        {
            get { return Value.CompareTo(Min) >= 0 && Value.CompareTo(Max) <= 0; }
        }

        internal override void CopyFrom(Parameter other)
        {
            var source = (Parameter<T>)other;
            Min = source.Min;
            Max = source.Max;
            Value = source.Value;
        }

        internal override bool ValueEquals(Parameter other)
        {
            return EqualityComparer<T>.Default.Equals(Value, ((Parameter<T>)other).Value);
        }
    }
}
