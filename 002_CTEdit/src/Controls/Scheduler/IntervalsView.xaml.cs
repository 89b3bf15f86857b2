/*
 * Draws a row of scheduler intervals as shapes on a canvas, placed along the workspace timeline in
 * quarter-hour divisions. The DataContext is expected to be an ObservableCollection of
 * SchedulerInterval. DrawIntervals clears the canvas and redraws every interval when the context,
 * the collection, any drawn interval, the control size, or the workspace's SelectedInterval or
 * Timeline changes. Pixel spans come from GetDivisionLength and are clipped to the visible range.
 * Colours come from a temperature gradient or a per-category palette, cached statically. A mouse
 * press makes the clicked interval and its scenario the workspace selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using EIBA.EBD.DOMWrapper;
using System.Collections.Specialized;
using System.Windows.Automation.Peers;


namespace CTEdit.Controls.Scheduler
{
    /// <summary>
    /// Interaction logic for IntervalsView.xaml
    /// </summary>
    public partial class IntervalsView : UserControl, IComponentConnector
    {
        /// <summary>
        /// Frozen brushes keyed by colour, shared by every IntervalsView instance, so repeated
        /// redraws reuse the same brush objects.
        /// </summary>
        private static Dictionary<Color, SolidColorBrush> cachedBrushes = new Dictionary<Color, SolidColorBrush>();
        /// <summary>
        /// Parsed colours keyed by their "#RRGGBB" text, filled only by GetColorForValue for the
        /// two gradient end points.
        /// </summary>
        private static Dictionary<string, Color> colorCache = new Dictionary<string, Color>();

        /// <summary>
        /// Written on click and on collection change; the drawing code reads the workspace's
        /// SelectedInterval rather than this field.
        /// </summary>
        private SchedulerInterval _selectedInterval;
        /// <summary>
        /// Pixel offset of the timeline start from midnight, rewritten on each DrawInterval call
        /// before it is read.
        /// </summary>
        float retractLength;

        public IntervalsView()
        {
            InitializeComponent();

            // Setting the collection as DataContext is what triggers the first drawing.
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(IntervalsView_DataContextChanged);
            // Preview (tunnelling) so the press is seen even when a child shape would handle it.
            this.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(IntervalsView_PreviewMouseDown);  
        }

        void IntervalsView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DrawIntervals();
        }

       private void IntervalsView_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{

            // Rectangles, triangles and text blocks all carry their interval as DataContext, so a
            // hit on any of them yields that interval.
            Object obj = GetItemAtLocation(e.GetPosition(this), this);

            if (obj != null)
            {
                SchedulerInterval schedulerInterval = obj as SchedulerInterval;

                if (schedulerInterval != null)
                {
                   // Finds the scenario that owns the clicked interval; break only leaves the
                   // inner loop, so the outer loop still visits the remaining scenarios.
                   foreach (SchedulerScenario sc in SchedulerWorkspace.Instance.Scenarios)
                    {
                        foreach (SchedulerInterval si in sc.Intervals)
                        {
                            if (si.Equals(schedulerInterval))
                            {
                                if (SchedulerWorkspace.Instance.SelectedScenario == sc)
                                {
                                    break;
                                }
                                else
                                {
                                    // The owning scenario is selected before the interval, so the
                                    // interval selection is set while its scenario is already
                                    // current.
                                    SchedulerWorkspace.Instance.SelectedScenario = sc;
                                    break;
                                }
                            }
                        }
                    }
                   // Redraw follows through Scheduler_PropertyChanged, which reacts to the
                   // "SelectedInterval" property name.
                   SchedulerWorkspace.Instance.SelectedInterval = schedulerInterval;
                   _selectedInterval = schedulerInterval;
                }
            }
		}

        #region Events

        /// <summary>
        /// Subscribed per drawn interval in DrawInterval, so any property change on a visible
        /// interval redraws the whole row.
        /// </summary>
        void SchedulerInterval_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DrawIntervals();
        }

        void Scheduler_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two names redraw; other workspace property changes are ignored.
            switch (e.PropertyName)
            {
                case "SelectedInterval":
                case "Timeline":
                    DrawIntervals();
                    break;

             }
        }

        private void intervalView_Loaded(object sender, RoutedEventArgs e)
        {
            // The workspace is a singleton that outlives the control, so the handler is attached
            // only while the control is loaded and removed on unload.
            SchedulerWorkspace.Instance.PropertyChanged += new PropertyChangedEventHandler(Scheduler_PropertyChanged);   
        }

        private void intervalView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing a new delegate works because delegates compare equal when target and method
            // match.
            SchedulerWorkspace.Instance.PropertyChanged -= new PropertyChangedEventHandler(Scheduler_PropertyChanged);
        }

        #endregion

        #region methods

        private void DrawIntervals()
        {
            ObservableCollection<SchedulerInterval> intervals = this.DataContext as ObservableCollection<SchedulerInterval>;
            // Any other DataContext type, including null, leaves the canvas untouched.
            if (intervals == null)
            {
                return;
            }

            // Computed once and passed down so every unselected interval in one pass uses the same
            // scale.
            float divisionLength = GetDivisionLength();

            // Removing before adding keeps exactly one subscription however often DrawIntervals
            // runs on the same collection.
            intervals.CollectionChanged -= new NotifyCollectionChangedEventHandler(intervals_CollectionChanged);
            intervals.CollectionChanged += new NotifyCollectionChangedEventHandler(intervals_CollectionChanged);

            SchedulerTimeLine timeline = SchedulerWorkspace.Instance.Timeline;

            // Full rebuild: every shape for this row is discarded and recreated on each redraw.
            intervalView.Children.Clear();

           foreach (SchedulerInterval si in intervals)
            {
               // The selected interval goes through the two-argument overload, which recomputes
               // the division length and then draws with a selection stroke.
               if (si.Equals(SchedulerWorkspace.Instance.SelectedInterval))
               {
                   DrawInterval(si,true);
               }
                else
               {
                  DrawInterval(si, divisionLength,false);
               }
            }
        }

        void intervals_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Syncs the local field with the workspace selection before redrawing after items are
            // added, removed or replaced.
            _selectedInterval = SchedulerWorkspace.Instance.SelectedInterval;
            DrawIntervals();
        }

        private void DrawInterval(SchedulerInterval si , bool selected)
        {
             float divisionLength = GetDivisionLength();
             DrawInterval(si, divisionLength,selected);
        }

        private void DrawInterval(SchedulerInterval si, float divisionLength, bool selected)
        {
            if (si == null)
            {
                return;
            }
            // Intervals ending at or before the visible start are not drawn at all.
            if (TimeSpan.Compare(si.End, SchedulerWorkspace.Instance.Timeline.Start) <= 0)
            {
                return;
            }
            // Duration as hours and minutes, borrowing an hour when the end minutes are smaller:
            // 09:30 to 10:15 gives 0 h 45 min.
            TimeSpan time = new TimeSpan(si.End.Hours - si.Start.Hours, si.End.Minutes - si.Start.Minutes, 0);

            if (si.End.Minutes < si.Start.Minutes)
            {
                time = new TimeSpan(si.End.Hours - si.Start.Hours -1 , si.End.Minutes+60 - si.Start.Minutes, 0);
            }
            else
            {
                time = new TimeSpan(si.End.Hours - si.Start.Hours, si.End.Minutes - si.Start.Minutes, 0);
            }

            if (TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.Start, si.Start) > 0 && TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.Start, si.End) < 0)
            {
                if (SchedulerWorkspace.Instance.Timeline.Start.Minutes < si.Start.Minutes)
                {
                TimeSpan time1 = new TimeSpan(SchedulerWorkspace.Instance.Timeline.Start.Hours - si.Start.Hours - 1, (SchedulerWorkspace.Instance.Timeline.Start.Minutes + 60) - si.Start.Minutes, 0);
                retractLength = ((time1.Hours * 4) + (time1.Minutes / 15)) * GetDivisionLength();
                }else{
                TimeSpan time1 = new TimeSpan(SchedulerWorkspace.Instance.Timeline.Start.Hours - si.Start.Hours, SchedulerWorkspace.Instance.Timeline.Start.Minutes - si.Start.Minutes, 0);
                retractLength = ((time1.Hours * 4) + (time1.Minutes / 15)) * GetDivisionLength();
                }
            }
                
                // The offset actually used: timeline start in quarter-hour divisions times the
                // division length, e.g. 08:00 is 32 divisions, 640 px at 20 px each.
                TimeSpan time2 = new TimeSpan(SchedulerWorkspace.Instance.Timeline.Start.Hours , SchedulerWorkspace.Instance.Timeline.Start.Minutes, 0);
                retractLength = ((time2.Hours * 4) + (time2.Minutes / 15)) * GetDivisionLength();
               
                int comparisonStart = TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.Start, si.Start);
                int hour = 0;
                int minute = 0;
                float newStartRetarded = retractLength;
                bool startAdjusted = false;
                // The interval starts before the visible range and ends inside it, so its duration
                // is measured from the range start instead: 07:00 to 09:00 with a range starting
                // at 08:00 gives 1 h.
                if (TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.Start, si.Start) > 0 && TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.Start, si.End) < 0)
                {

                    if (SchedulerWorkspace.Instance.Timeline.Start.Minutes > si.End.Minutes)
                    {
                        hour = si.End.Hours - SchedulerWorkspace.Instance.Timeline.Start.Hours -1;
                        minute = (si.End.Minutes + 60) - SchedulerWorkspace.Instance.Timeline.Start.Minutes;
                        time = new TimeSpan(hour, minute, 0);
                    }
                    else
                    {
                        hour = si.End.Hours - SchedulerWorkspace.Instance.Timeline.Start.Hours;
                        minute = si.End.Minutes - SchedulerWorkspace.Instance.Timeline.Start.Minutes;
                        time = new TimeSpan(hour, minute, 0);
                    }
                    // With the start cut, the rectangle begins at the left edge (xPos is forced to
                    // 0 below), so no offset is subtracted.
                    newStartRetarded = 0f;
                    startAdjusted = true;
                }
                
                // An interval running past the visible end is cut at the end, measured from its
                // drawn start, which is the range start if the start was also cut.
                if (TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.End, si.Start) > 0 && TimeSpan.Compare(SchedulerWorkspace.Instance.Timeline.End, si.End) < 0)
                {
                    // E.g. range ending at 20:00, interval 19:00 to 21:00: the drawn span is 1 h
                    // from 19:00.
                    TimeSpan clipStart = startAdjusted ? SchedulerWorkspace.Instance.Timeline.Start : si.Start;
                    if (SchedulerWorkspace.Instance.Timeline.End.Minutes < clipStart.Minutes)
                    {
                        hour = SchedulerWorkspace.Instance.Timeline.End.Hours - clipStart.Hours -1;
                        minute = (SchedulerWorkspace.Instance.Timeline.End.Minutes + 60) - clipStart.Minutes;
                        time = new TimeSpan(hour, minute, 0);
                    }
                    else
                    {
                        hour = SchedulerWorkspace.Instance.Timeline.End.Hours - clipStart.Hours;
                        minute = SchedulerWorkspace.Instance.Timeline.End.Minutes - clipStart.Minutes;
                        time = new TimeSpan(hour, minute, 0);
                    }
                }
                Rectangle rect = new Rectangle();
                rect.DataContext = si;
                // Remove then add keeps one subscription per interval across repeated redraws.
                si.PropertyChanged -= new PropertyChangedEventHandler(SchedulerInterval_PropertyChanged);
                si.PropertyChanged += new PropertyChangedEventHandler(SchedulerInterval_PropertyChanged);
                // Whole quarter-hours only, since minutes are divided by 15 as integers: 45 min at
                // 20 px per division gives 3 × 20 = 60 px, while 10 min gives 0.
                int width = (int)(((time.Hours * 4) + (time.Minutes / 15)) * divisionLength);
                if (width == 0)
		        {
			        // A span shorter than one quarter hour still gets one division of width so it
			        // stays visible and clickable.
			        width = (int)divisionLength;
		        }

                // An interval ending at 23:59:59 has 59 minutes truncated to 3 divisions, so one
                // more division is added to reach the end of the day slot.
                if (TimeSpan.Compare(si.End, new TimeSpan(23,59,59)) == 0)
		        {
			        width += (int)divisionLength;
		        }

               // Position from midnight minus the timeline start offset: 09:30 is 38 divisions,
               // 760 px at 20 px, minus 640 px for an 08:00 start gives 120.
               double xPos = (((si.Start.Hours * 4) + (si.Start.Minutes / 15)) * divisionLength) - newStartRetarded;
              
             
               
                if(startAdjusted == true)
               {
                   xPos = 0;
               }

                rect.Width = width;
                rect.Height = 20;

                 Brush outerColor = null;
                 
                 // Temperature values are coloured along the configured temperature gradient;
                 // anything else, including a null value, gets a palette colour by scenario and
                 // position.
                 if (si.Value != null && si.Value is Temperature)
                 {
                     Temperature temp = (Temperature)si.Value;
                     outerColor = GetBrush(temp.Value);
                 }
                 else
                 {
                     outerColor = GetAlternateBrush(si);
                 }

                 TextBlock textBox = new TextBlock();
                 textBox.DataContext = si;
                 // A null value leaves the text empty; IgnoreValue blanks it even when a value is
                 // set.
                 if (si.Value != null)
                 {
                     if (si.IgnoreValue == true)
                     {
                         textBox.Text = "";
                     }
                     else
                     {
                         textBox.Text = si.Value.ToString();
                     }
                 }
                 textBox.Foreground = Brushes.Black;
                 textBox.MinWidth =15;

                 // Keeps the text two pixels narrower than the rectangle when there is room; below
                 // 2 px the limit is the width itself.
                 if (width >= 2)
                 {
                     textBox.MaxWidth = width-2;
                 }
     
                else
                     {
                         textBox.MaxWidth = width;
                     }
                 textBox.Margin = new Thickness(2);
                 // Measured with Arial at 12 units to centre the label; if it is wider than the
                 // rectangle it is left-aligned at xPos instead.
                 double stringSize = GetStringSize(textBox.Text);

                 double center = (width - stringSize) / 2;
                 if (center >= 0)
                 {
                     // Width is an int, so width / 2 is integer division before the centring
                     // offset is applied.
                     Canvas.SetLeft(textBox, xPos + ((width /2)-(stringSize/2)));
                 }
                 else{
                        Canvas.SetLeft(textBox, xPos);
                     }




                rect.StrokeThickness = 2;

                Polygon pol = null;

                Brush innerColor = outerColor;
                Brush borderColor = outerColor;
                // Loaded for each drawn interval to read the CaptionBrush border used for ignored
                // and triangle-marked intervals.
                ResourceDictionary dict = new ResourceDictionary();
                dict.Source = new Uri("/CTEdit2;component/Controls/Scheduler/ControlCommonStyle.xaml", UriKind.RelativeOrAbsolute);
                // Ignored intervals get a fixed light fill, a caption-brush border and a thinner
                // stroke, and never get the triangle marker.
                if (si.IgnoreValue == true)
                {
                    BrushConverter brushConvert = new BrushConverter();
                    innerColor = (Brush)brushConvert.ConvertFromString("#ECE9D8");
                    borderColor = (LinearGradientBrush)dict["CaptionBrush"];
                    rect.StrokeThickness = 1;
                }
                else
                {
                    SchedulerScenario scenario = GetCurrentScenario(si);
                    if (scenario != null)
                    {
                        string categoryName = scenario.Category;
                        if (!String.IsNullOrEmpty(categoryName) && SchedulerWorkspace.Instance.ControlReference != null)
                        {
                            SchedulerCategory category = SchedulerWorkspace.Instance.ControlReference.GetSchedulerCategory(categoryName);
                            // Categories without continuous state are shown with a filled triangle
                            // at the left end on a white rectangle, instead of a filled rectangle.
                            if (category.HasContinousState == false)
                            {
                                #region DRAW A TRIANGLE
                                // DRAW A TRIANGLE
                                pol = new Polygon();
                                double Hei = rect.Height;
                                double Wid = rect.Width;

                                PointCollection points = new PointCollection();

                                Point point1 = new Point(0 , 0);
                                Point point2 = new Point(0, Hei);
                                Point point3;

                                // The triangle is as wide as the rectangle height (20), or as the
                                // rectangle itself when that is narrower, so it never overhangs.
                                if (Wid < Hei)
                                {
                                   point3 = new Point(Wid, Hei / 2);
                                }
                                else
                                {
                                    point3 = new Point(Hei, Hei / 2);
                                }

                                points.Add(point1);
                                points.Add(point2);
                                points.Add(point3);

                                pol.Fill = outerColor;
                                pol.Stroke = outerColor;
                                pol.Points = points;
                                pol.DataContext = si;

                                innerColor = Brushes.White;
                                borderColor = (LinearGradientBrush)dict["CaptionBrush"];
                                rect.StrokeThickness = 1;

                                // The label moves to the right of the triangle only when more than
                                // 10 px of the rectangle remain after it.
                                if ((Wid - point3.X) > 10)
                                {
                                    Canvas.SetLeft(textBox, xPos + point3.X + 2);
                                }
                                #endregion
                            }
                        }
                    }
                }

                // The selection stroke replaces whatever border colour was chosen above and always
                // uses thickness 2.
                if (selected == true)
                {
                    BrushConverter brushConvert = new BrushConverter();

                    rect.Stroke = (SolidColorBrush)(brushConvert.ConvertFromString(SchedulerDefaultSetup.Instance.ColorSelect));
                    rect.StrokeThickness = 2;
                }
                else
                {
                    rect.Stroke = borderColor;

                }

                rect.Fill = innerColor;
              
                Canvas.SetLeft(rect, xPos);
                // Children are added rectangle, triangle, text, so later ones draw on top and the
                // label stays visible over the shapes.
                intervalView.Children.Add(rect);

                #region DRAW A TRIANGLE
                // DRAW A TRIANGLE
                
                    if (pol != null)
                    {
                        Canvas.SetLeft(pol, xPos);
                        intervalView.Children.Add(pol);
                    }

                #endregion


                intervalView.Children.Add(textBox);

        
        }

        /// <summary>
        /// Returns the first scenario, in workspace order, whose Intervals contain this exact
        /// instance (reference comparison), or null when none does.
        /// </summary>
        private SchedulerScenario GetCurrentScenario(SchedulerInterval si)
        {
            SchedulerScenario returnValue = null;

            foreach (SchedulerScenario sc in SchedulerWorkspace.Instance.Scenarios)
            {
                foreach (SchedulerInterval s in sc.Intervals)
                {
                    if (si == s)
                    {
                        returnValue = sc;
                        return returnValue;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the rendered width of the text in device-independent units for Arial at size 12.
        /// </summary>
        private double GetStringSize(string text)
        {
            FormattedText ff = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture,
           FlowDirection.LeftToRight, new Typeface("Arial"), 12, Brushes.Black);

             return ff.Width;
        }

        private Object GetItemAtLocation(Point location, Visual control)
        {
          
            Object currentItem = null;
            // Returns the topmost visual under the point; only FrameworkElements carry a
            // DataContext, so other hits yield null.
            HitTestResult hitResult = VisualTreeHelper.HitTest(control, location);
            if (hitResult != null)
            {
                if (hitResult.VisualHit is FrameworkElement)
                {

                    Object userObject = (hitResult.VisualHit as FrameworkElement).DataContext;
                    currentItem = userObject;
                }
            }

            return currentItem;
        }

        /// <summary>
        /// Pixels per quarter-hour: the canvas width divided by the timeline span in 15-minute
        /// slots. 08:00 to 20:00 is 48 slots, so 960 px gives 20 px each.
        /// </summary>
        private float GetDivisionLength()
        {
            SchedulerTimeLine timeline = SchedulerWorkspace.Instance.Timeline;
           

            if (timeline == null)
            {
                return 0;
            }

            TimeSpan startTime = timeline.Start;
            TimeSpan endTime = timeline.End;

            TimeSpan time = new TimeSpan(endTime.Hours - startTime.Hours, endTime.Minutes - startTime.Minutes, 0);

            int division = (time.Hours * 4) + (time.Minutes / 15);

            // An end of hh:59 is treated as the whole hour: 00:00 to 23:59 is 92 + 3 = 95 slots,
            // raised to 96.
            if (time.Minutes == 59)
            {
                division++;
            }

            // Prevent division by zero
            if (division == 0)
            {
                // A missing timeline or a span under 15 minutes yields 0, which makes every drawn
                // width and position 0.
                return 0;
            }

            return (float)intervalView.ActualWidth / division;
        }

        private SolidColorBrush GetCachedBrush(Color color)
        {
            SolidColorBrush cachedBrush;
            if (!cachedBrushes.TryGetValue(color, out cachedBrush))
            {
                cachedBrush = new SolidColorBrush(color);
                // Frozen brushes are read-only and can be shared by all instances through the
                // static cache.
                cachedBrush.Freeze();
                cachedBrushes.Add(color, cachedBrush);
            }
            return cachedBrush;
        }

        /// <summary>
        /// Exact match on a configured value returns that colour; otherwise the nearest configured
        /// values below and above are blended, starting from blue at -1000 and red at 1000 as
        /// defaults.
        /// </summary>
        private SolidColorBrush GetBrush(float value)
        {
            ColorSetup firstColor = new ColorSetup("#0000FF", -1000);
            ColorSetup secondColor = new ColorSetup("#FF0000", 1000);

            ObservableCollection<ColorSetup> setups = SchedulerDefaultSetup.Instance.Colors;
            for (int i = 0; i < setups.Count; i++)
            {
                ColorSetup setup = setups[i];

                if (setup.Value == value)
                {
                    Color c = HexToColor(setup.Color);
                    return GetCachedBrush(c);
                }

                // Tracks the highest configured value still below the target and the lowest still
                // above it.
                if (setup.Value > firstColor.Value && setup.Value < value)
                {
                    firstColor = setup;
                }

                if (setup.Value < secondColor.Value && setup.Value > value)
                {
                    secondColor = setup;
                }
            }

            return GetCachedBrush(GetColorForValue(value, firstColor, secondColor));
        }

        /// <summary>
        /// Chooses a palette colour for an interval from its position within its scenario and the
        /// scenario's rank among scenarios of the same category; white if the interval belongs to
        /// no scenario or no palette entry matches.
        /// </summary>
        private SolidColorBrush GetAlternateBrush(SchedulerInterval interval)
        {
            int scenarioId = -1;
            int scenarioCategoryTotal = 0;


            int intervalId = -1;
            int intervalScenarioTotal = 0;
            SchedulerScenario scenario = null;
            foreach (SchedulerScenario val in SchedulerWorkspace.Instance.Scenarios)
            {
                intervalScenarioTotal = 0;
                foreach (SchedulerInterval intvl in val.Intervals)
                {
                    // No break, so if the same instance appears in several scenarios the last
                    // occurrence wins.
                    if (intvl == interval)
                    {
                        intervalId = intervalScenarioTotal;
                        scenario = val;
                    }
                    intervalScenarioTotal++;
                }
            }

            if (scenario != null)
            {
                // Rank is 1-based: the first scenario of a category gets 1, the second 2.
                foreach (SchedulerScenario val in SchedulerWorkspace.Instance.Scenarios)
                {
                    if (val.Category == scenario.Category)
                    {
                        if (val != scenario)
                        {
                            scenarioCategoryTotal++;
                        }
                        else 
                        {
                            scenarioCategoryTotal++;
                            break;
                        }
                    }
                }

                scenarioId = scenarioCategoryTotal;

                if (SchedulerDefaultSetup.Instance.AlternateColors == null || SchedulerDefaultSetup.Instance.AlternateColors.Count == 0)
                {
                    // An empty or missing palette is generated once and stored on the shared
                    // setup.
                    SchedulerDefaultSetup.Instance.AlternateColors = SchedulerDefaultSetup.GenerateAlternateColors();
                }

                int totalCategoryCount = 0;
                // Palette entries are grouped by their Value; the highest Value plus one is the
                // number of groups.
                for (int i = 0; i < SchedulerDefaultSetup.Instance.AlternateColors.Count; i++)
                {
                    if (SchedulerDefaultSetup.Instance.AlternateColors[i].Value > totalCategoryCount)
                    {
                        totalCategoryCount = (int)(SchedulerDefaultSetup.Instance.AlternateColors[i].Value);
                    }
                }

                totalCategoryCount++;
                // E.g. entries with values 0,0,1,1,1 give 2 groups; the second scenario of its
                // category (rank 2) maps to group 0.
                int categoryId = scenarioId % totalCategoryCount;

                int scenarioTotal = 0;

                for (int i = 0; i < SchedulerDefaultSetup.Instance.AlternateColors.Count; i++)
                {
                    if ((int)(SchedulerDefaultSetup.Instance.AlternateColors[i].Value) == categoryId)
                    {
                        scenarioTotal++;
                    }

                }

                if (scenarioTotal > 0)
                {
                    // Cycles through the group's entries by interval index: interval at index 3
                    // with 2 entries in group 0 takes the second one.
                    int indexId = intervalId % scenarioTotal;

                    int count = 0;
                    for (int i = 0; i < SchedulerDefaultSetup.Instance.AlternateColors.Count; i++)
                    {
                        if ((int)(SchedulerDefaultSetup.Instance.AlternateColors[i].Value) == categoryId)
                        {
                            if (count == indexId)
                            {
                              string colorvalue = SchedulerDefaultSetup.Instance.AlternateColors[i].Color;
                              return GetCachedBrush(HexToColor(colorvalue));
                             }
                            count++;
                        }
                    }

                }

            }

            return Brushes.White;
        }

        /// <summary>
        /// Linear blend of the two end colours by where value sits between their values: 20 between
        /// 10 and 30 gives an even mix of both.
        /// </summary>
        private Color GetColorForValue(float value, ColorSetup firstColor, ColorSetup secondColor)
        {
            Color a;
            if (!colorCache.TryGetValue(firstColor.Color, out a))
            {
                a = HexToColor(firstColor.Color);
                colorCache.Add(firstColor.Color, a);
            }

            Color b;
            if (!colorCache.TryGetValue(secondColor.Color, out b))
            {
                b = HexToColor(secondColor.Color);
                colorCache.Add(secondColor.Color, b);
            }


            float d1 = firstColor.Value;
            float d2 = secondColor.Value;

            Color color1 = a;
            Color color2 = b;

            float c1 = (value - d1) / (d2 - d1);
            float c2 = 1 - c1;

            // Result is always fully opaque, whereas HexToColor colours used directly carry alpha
            // 100.
            return Color.FromArgb(255, (byte)(Math.Round(((color1.R * c2) + (color2.R * c1)))),
                                        (byte)(Math.Round(((color1.G * c2) + (color2.G * c1)))),
                                        (byte)(Math.Round(((color1.B * c2) + (color2.B * c1)))));
        }

        /// <summary>
        /// Parses only "#RRGGBB" with exactly seven characters; anything else returns red 255,
        /// green 0, blue 255. Alpha is always 100.
        /// </summary>
        private Color HexToColor(string hexString)
        {
           
            byte r = 0;
            byte g = 0;
            byte b = 0;

             if (hexString.Length == 7 && hexString[0] == '#')
            {
                r = (byte)((HexDigitToByte(hexString[1]) << 4) | HexDigitToByte(hexString[2]));
                g = (byte)((HexDigitToByte(hexString[3]) << 4) | HexDigitToByte(hexString[4]));
                b = (byte)((HexDigitToByte(hexString[5]) << 4) | HexDigitToByte(hexString[6]));
                return Color.FromArgb(100, r, g, b);
            }
            else
            {
                return Color.FromArgb(100, 255, 0, 255);
            }
        }

        /// <summary>
        /// Case-insensitive; any non-hex character counts as 0.
        /// </summary>
        private byte HexDigitToByte(char hexDigit)
        {
            hexDigit = Char.ToLowerInvariant(hexDigit);
            if (hexDigit >= '0' && hexDigit <= '9')
            {
                return (byte)(hexDigit - '0');
            }
            if (hexDigit >= 'a' && hexDigit <= 'f')
            {
                return (byte)((hexDigit - 'a') + 10);
            }
            return 0;
        }

        /// <summary>
        /// The division length depends on ActualWidth, so every resize redraws with the new scale.
        /// </summary>
        private void intervalView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                DrawIntervals();
            }
        }


        #endregion


    }
}
