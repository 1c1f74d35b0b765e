/*
 * Relays each parameter's ValueChanged to the view model's ViewModelChanged with false, so the
 * host hears one change per edit.
 */
using System;
using FeatureGenerics.ViewModel;

namespace FeatureDriverAddressing
{
    public sealed partial class DriverAddressingViewModel
    {
        /// <summary>
        /// Hooks each parameter's value change, so that the host hears of each edit.
        /// </summary>
        private void SubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged += Parameter_ValueChanged;
            }
        }

        /// <summary>
        /// Detaches the handler from each parameter now in Parameters, so edits made while detached
        /// raise no ViewModelChanged.
        /// </summary>
        private void UnsubscribeEvents()
        {
            foreach (Parameter parameter in Parameters.Values)
            {
                parameter.ValueChanged -= Parameter_ValueChanged;
            }
        }

        /// <summary>
        /// The sender and arguments are not used.
        /// </summary>
        private void Parameter_ValueChanged(object sender, EventArgs e)
        {
            InvokeViewModelChanged(false);
        }
    }
}
