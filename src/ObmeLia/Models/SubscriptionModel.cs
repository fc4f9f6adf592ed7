/*
 * Describes a purchasable subscription with its platform, plans and display state;
 * CommunityToolkit generates notifying properties from the underscored fields. Assigning a new
 * Plans list calls OnPlansChanged, which rebuilds ButtonText from the selected plan's price.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ObmeLia.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace ObmeLia.Models
{
    public partial class SubscriptionModel:ObservableObject
    {
        public string? SubscriptionId{ get; set; }

        public string? PackageId { get; set; }

        public PlatformEnum Platform { get; set; }
        
        public string? Title { get; set; }

        public int ActiveTill { get; set; }

        public string? FullDescriptionLink { get; set; }  

        public int ScheduledToCancel { get; set; }

        [ObservableProperty]
        bool _isSamePlatform;

        [ObservableProperty]
        public List<string> _descriptions;

        [ObservableProperty]
        public bool _hasDescriptions;

        [ObservableProperty]
        private bool _isCanceling = false;

        [ObservableProperty]
        private List<SubscriptionPlan> _plans;

        [ObservableProperty]
        private string _buttonText;

        public string? ParentBrand { get; set; }

        public List<string>? Models { get; set; }

        public List<string>? Routines { get; set; }

        public SubStateEnum SubState { get; set; }

        public string? Icon { get; set; }

        public string? GoogleProductId { get; set; }

        /// <summary>
        /// Runs only when the Plans property itself is replaced, not when a plan's IsSelected
        /// changes, so UpdateButtonText has to be called after the selection changes.
        /// </summary>
        partial void OnPlansChanged(List<SubscriptionPlan> value)
        {
            UpdateButtonText();
        }

        public void UpdateButtonText()
        {
            var selectedPlan = Plans?.FirstOrDefault(p => p.IsSelected);
            // With no selected plan, or a null Plans list, ButtonText keeps whatever value it held
            // before.
            if(selectedPlan is not null)
            {
                ButtonText = string.Format(ApplicationResources.AppResources.SubscribeFor, selectedPlan.Price.ToString());
            } 
        }
    }
}
