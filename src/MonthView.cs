/*
 * Draws one month as a Grid: a title row, a weekday header, six week rows, and an accent line at
 * the bottom. Each week row has a week-number cell and seven day cells. The constructor calls the
 * virtual SetStyles before building any control, so subclasses change every size by overriding it.
 * Setting Model or Today re-runs SetTexts. SetTexts copies each seven-day slice of the model into
 * a reused buffer, hands it to the matching WeekPanel, and moves a single border onto today's
 * cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System;

namespace WelleVex
{
    public class MonthView : Grid
    {
        public static SolidColorBrush TransparentBrush = new SolidColorBrush(Colors.Transparent);
        /// <summary>
        /// Read from the application resources when the type is first used; the cast yields null if
        /// the resource is missing or is not a SolidColorBrush.
        /// </summary>
        public static SolidColorBrush BrushForTitle = Application.Current.Resources["PhoneAccentBrush"] as SolidColorBrush;
        private static Thickness MarginForLine = new Thickness(3, 2, 0, 2);
        private static Thickness MarginForMonthTitel = new Thickness(6, 0, 0, 0);
        private static Thickness BorderThickness = new Thickness(2);

        protected TextBlock mMonthTitel = new TextBlock();
        private WeekPanel mWeekDaysPanel = new WeekPanel();
        /// <summary>
        /// The weekday header is filled on the first SetTexts only, since its names do not depend
        /// on the model.
        /// </summary>
        private bool mWeekDaysPanelSet;
        private WeekPanel[] mWeekPanels = new WeekPanel[6];
        /// <summary>
        /// Scratch buffer overwritten for each week in SetTexts.
        /// </summary>
        int[] mOneWeek = new int[7];
        /// <summary>
        /// Created on first need by CreateToDayBorder and reused afterwards.
        /// </summary>
        private Border mTodayBorder;

        public MonthView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Layout: row 0 title, row 1 weekday names, rows 2 to 7 weeks, row 8 line; column 0 week
        /// numbers, columns 1 to 7 days. SetStyles must run before the controls are built, because
        /// their sizes are read from TheStyles.
        /// </summary>
        private void InitializeComponent()
        {

            Background = Application.Current.Resources["PhoneBackgroundBrush"] as Brush;

            for (int i = 0; i < 9; i++)
            {
                RowDefinitions.Add(new RowDefinition());
            }
            for (int i = 0; i < 8; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition());
            }

            SetStyles();

            mMonthTitel.Foreground = BrushForTitle;
            mMonthTitel.FontWeight = FontWeights.Bold;
            mMonthTitel.FontSize = TheStyles.MainFontSize;
            mMonthTitel.Margin = MarginForMonthTitel;
            AddControl(mMonthTitel, 0, 0, 8);

            InitWeekPanel(mWeekDaysPanel, 1);

            for (int i = 0; i < mWeekPanels.Length; i++)
            {
                WeekPanel wp = new WeekPanel(i);
                mWeekPanels[i] = wp;
                InitWeekPanel(wp, i + 2);
            }

            Line line = new Line();
            line.X1 = 0;
            line.X2 = TheStyles.TextBlockWidth * 8 + 6;
            line.Margin = MarginForLine;
            line.StrokeThickness = 1;
            line.Stroke = BrushForTitle;
            AddControl(line, 8, 0, 8);
        }

        private void AddControl(UIElement elem, int row, int col)
        {
            elem.SetValue(Grid.RowProperty, row);
            elem.SetValue(Grid.ColumnProperty, col);
            Children.Add(elem);
        }

        private void AddControl(UIElement elem, int row, int col, int columnSpan)
        {
            AddControl(elem, row, col);
            elem.SetValue(Grid.ColumnSpanProperty, columnSpan);
        }

        /// <summary>
        /// The week number goes in column 0, so day i lands in column i + 1.
        /// </summary>
        private void InitWeekPanel(WeekPanel wp, int row)
        {
            AddControl(wp.CalWeekNumControl, row, 0);
            for (int i = 0; i < wp.DayControls.Length; i++)
            {
                AddControl(wp.DayControls[i], row, i + 1);
            }
        }

        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register("Model",
            typeof(MonthModel), typeof(MonthView),
            new PropertyMetadata(new PropertyChangedCallback(MyPropertyChangedCallback)));

        /// <summary>
        /// Defaults to -1.
        /// </summary>
        public static readonly DependencyProperty TodayProperty = DependencyProperty.Register("Today",
            typeof(int), typeof(MonthView), new PropertyMetadata(-1,
            new PropertyChangedCallback(MyPropertyChangedCallback)));

        /// <summary>
        /// Both properties share this callback, and either one triggers a full redraw.
        /// </summary>
        public static void MyPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var mv = d as MonthView;
            if (mv != null)
            {
                if (e.Property == ModelProperty || e.Property == TodayProperty)
                {
                    mv.SetTexts();
                }
            }
        }

        public MonthModel Model
        {
            get { return (MonthModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public int Today
        {
            get { return (int)GetValue(TodayProperty); }
            set { SetValue(TodayProperty, value); }
        }

        public Styles TheStyles { get; set; }

        private Border TodayBorder
        {
            get { return mTodayBorder; }
        }

        /// <summary>
        /// The Contains check keeps the shared border from being added to Children twice.
        /// </summary>
        private void CreateToDayBorder()
        {
            if (mTodayBorder == null)
            {
                mTodayBorder = new Border();
                mTodayBorder.BorderThickness = BorderThickness;
                mTodayBorder.BorderBrush = BrushForTitle;
            }
            if (!Children.Contains(mTodayBorder))
            {
                Children.Add(mTodayBorder);
            }
        }

        private void SetTexts()
        {
            // Nothing is drawn until a model is set.
            if (Model == null) return;

            if (TodayBorder != null)
            {
                // Removes the border first, so a highlight from an earlier model or day is gone
                // even when no cell matches now.
                Children.Remove(TodayBorder);
            }

            mMonthTitel.Text = Model.Title;

            if (!mWeekDaysPanelSet)
            {
                mWeekDaysPanelSet = true;
                mWeekDaysPanel.SetTexts(App.WeekDayNames, TheStyles);
            }

            int[] weeksOfYear = Model.The6Weeks;
            int[] the42Days = Model.The42Days;

            for (int i = 0; i < mWeekPanels.Length; i++)
            {
                // Row i takes slots i*7 to i*7+6; row 2, for example, takes slots 14 to 20.
                Array.Copy(the42Days, i * 7, mOneWeek, 0, 7);
                var weekPanel = mWeekPanels[i];

                weekPanel.SetTexts(weeksOfYear[i], mOneWeek, TheStyles);
                if (Model.Today != -1)
                {
                    // Compares Model.Today against this row's encoded values; ix is the column
                    // within the week.
                    var ix = Array.IndexOf(mOneWeek, Model.Today);
                    if (ix >= 0)
                    {
                        CreateToDayBorder();
                        weekPanel.Highlight(ix, TodayBorder);
                    }
                }
            }
        }

        /// <summary>
        /// Base sizes; this runs from the base constructor, before any derived constructor body.
        /// </summary>
        protected virtual void SetStyles()
        {
            TheStyles = new Styles(
                mainFontSize: 16,
                textBlockHeight: 20,
                calWeekNumWidth: 19,
                textBlockWidth: 36
            );
        }
    }
}
