/*
 * A dialog that shows a fixed set of languages by display name, lets the user select several and
 * hands them back as CultureInfo objects. The constructor builds the cultures, Loaded fills and
 * sorts the list while leaving out anything in HiddenLanguages, and OK maps the chosen names back
 * to cultures. Callers add to HiddenLanguages after construction and before the window loads.
 */
namespace CTEdit.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Controls;

  using CTEdit.Core;

  /// <summary>
  /// Interaction logic for LanguageSelector.xaml
  /// </summary>
  public partial class LanguageSelector : Window
  {
    #region Fields

    /// <summary>
    /// Cultures built from s_languages in array order; a code the system cannot create is simply
    /// absent.
    /// </summary>
    List<CultureInfo> mISO_8859_1_Languages;

    /// <summary>
    /// Maps each shown display name to its culture so OK can turn list strings back into cultures.
    /// </summary>
    Dictionary<string, CultureInfo> _dictCi;

    #region Constants

    static string[] s_languages = new string[] {
		"af",
		"sq",
		"eu",
		"da",
		"de",
		"en",
		"fo",
		"fi",
		"fr",
		"ga-IE",
		"is",
		"it",
		"nl",
		"no",
		"pt",
		"rm-CH",
		"gd-GB",
    "sv",
		"es",
		"zh-CN"
	};

    #endregion

    #endregion //Fields

    #region Properties

    /// <summary>
    /// Gets the hidden languages.
    /// </summary>
    /// <value>
    /// The hidden languages.
    /// </value>
    public List<CultureInfo> HiddenLanguages { get; private set; }

    /// <summary>
    /// Gets the selected languages.
    /// </summary>
    /// <value>
    /// The selected languages.
    /// </value>
    public List<CultureInfo> SelectedLanguages { get; private set; }
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LanguageSelector"/> class.
    /// </summary>
    public LanguageSelector()
    {
      this.InitializeComponent();

      // In the designer the method returns here, so the fields and HiddenLanguages stay null.
      if (UiUtils.IsInDesignMode())
      {
        return;
      }

      this._dictCi = new Dictionary<string, CultureInfo>();

      this.HiddenLanguages = new List<CultureInfo>();

      this.mISO_8859_1_Languages = new List<CultureInfo>();

      foreach (string t in LanguageSelector.s_languages)
      {
        try
        {
          // The CultureInfo constructor throws for a name the system does not know, and the catch
          // skips that code.
          this.mISO_8859_1_Languages.Add(new CultureInfo(t));
        }
        catch (Exception)
        {
          continue;
        }
      }

      this.Loaded += this.OnLoaded;
    }
    #endregion

    #region Methods
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      foreach (CultureInfo ci in this.mISO_8859_1_Languages)
      {
        if (!this.HiddenLanguages.Contains(ci))
        {
          // Dictionary.Add throws on a repeated key, so shown display names must be unique.
          this._dictCi.Add(ci.DisplayName, ci);
          this.listLanguages.Items.Add(ci.DisplayName);
        }
      }
      // if the list can't sort, just don't
      if (this.listLanguages.Items.CanSort)
      {
        // An empty property name sorts by the string items themselves.
        this.listLanguages.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("", System.ComponentModel.ListSortDirection.Ascending));
      }

      this.listLanguages.Focus();
    }

    #region Component Events

    private void OnBtnOK(object sender, RoutedEventArgs e)
    {
      // SelectedLanguages stays null unless OK is pressed.
      this.SelectedLanguages = new List<CultureInfo>();
      foreach (string sLanguageselected in this.listLanguages.SelectedItems)
      {
        CultureInfo ci;
        try
        {
          this._dictCi.TryGetValue(sLanguageselected, out ci);
          this.SelectedLanguages.Add(ci);
        }
        catch (Exception)
        {
        }
      }

      // Setting DialogResult to true makes ShowDialog return true.
      this.DialogResult = true;
      this.Close();
    }
    #endregion

    #endregion

  }
}
