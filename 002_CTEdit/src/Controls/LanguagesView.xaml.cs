/*
 * Keeps the languages tab in step with the current project's language collection and turns every
 * change into one LanguagesUpdated event. Loaded shows the DataContext project's languages and
 * attaches to the configurator's item updates and to project loads. Unloaded removes both
 * subscriptions and detaches from the collection. SetLanguages is the only place that moves the
 * collection handler, so at most one collection is followed at a time.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using CTEdit.Core;
using CTEdit.Persistence;

namespace CTEdit.Controls
{
    /// <summary>
    /// Languages tab: edits the languages of the project (DataContext is the DataCollection).
    /// LanguagesUpdated is raised when a language is added, removed or edited.
    /// </summary>
    public partial class LanguagesView : UserControl
    {
        /// <summary>
        /// The collection whose CollectionChanged is handled now, kept so that the handler can be
        /// removed from it later.
        /// </summary>
        private ObservableCollection<Language> _languages;

        public LanguagesView()
        {
            InitializeComponent();
        }

        public event EventHandler LanguagesUpdated;

        private void OnLanguagesUpdated()
        {
            if (LanguagesUpdated != null)
            {
                LanguagesUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// WPF can raise Loaded again after Unloaded; the removals in Unloaded keep each handler
        /// attached only once.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
            {
                return;
            }
            DataCollection activeData = DataContext as DataCollection;
            if (activeData != null && activeData.Project != null)
            {
                SetLanguages(activeData.Project.Languages);
            }
            languageConfigurator.ItemUpdated += languageConfigurator_ItemUpdated;
            ProjectLoad.ProjectLoaded += ProjectLoad_ProjectLoaded;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UiUtils.IsInDesignMode())
            {
                return;
            }
            languageConfigurator.ItemUpdated -= languageConfigurator_ItemUpdated;
            ProjectLoad.ProjectLoaded -= ProjectLoad_ProjectLoaded;
            // Detaches from the collection, while the configurator keeps the list it was last
            // given.
            SetLanguages(null);
        }

        /// <summary>
        /// Shows the given languages and follows their collection; null only detaches.
        /// </summary>
        private void SetLanguages(ObservableCollection<Language> languages)
        {
            if (_languages != null)
            {
                // The old collection is left before the new one is followed, so after a switch the
                // old language list no longer raises updates.
                _languages.CollectionChanged -= Languages_CollectionChanged;
            }
            _languages = languages;
            if (_languages != null)
            {
                _languages.CollectionChanged += Languages_CollectionChanged;
                languageConfigurator.Languages = _languages;
            }
        }

        private void ProjectLoad_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            // A newly loaded project brings its own collection, which replaces the one followed so
            // far.
            SetLanguages(e.Project.Languages);
        }

        private void Languages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnLanguagesUpdated();
        }

        private void languageConfigurator_ItemUpdated(object sender, LanguageUpdatedEventArgs e)
        {
            OnLanguagesUpdated();
        }
    }
}
