/*
 * Builds a framed filter panel with three checkbox groups (period, title view, level) that each
 * behave as a single-choice group, plus an apply button. `_prevChecks` holds the selected option
 * index for each group, and `_checkboxes` holds the boxes as `[group][option]`. The constructor
 * builds the boxes and layout first, then wires every box's change command. Checking a box records
 * its index and clears the rest of its group. Applying maps the three indices to enum values in a
 * `StepUpFilterWrapper` and passes it to `FilterAppliedCommand`.
 */
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using CyvaLio.ViewModels.UpcomingPromotions;
using Xamarin.Forms;

namespace CyvaLio.Views.UpcomingPromotions.Controls
{
	public class StepUpsFilterControl : Frame
	{
		/// <summary>
		/// Selected index per group; the starting values {2, 0, 2} must match the boxes created
		/// with IsChecked = true (Three periods, All titles, All levels).
		/// </summary>
		private int[] _prevChecks = new int[] { 2, 0, 2 };
		/// <summary>
		/// Jagged so groups can differ in size (5, 5 and 3 boxes); the group order here is the
		/// order used by `_prevChecks` and `ApplyFilters`.
		/// </summary>
		private Checkbox[][] _checkboxes;

		/// <summary>
		/// Receives a `StepUpFilterWrapper` on apply; when null, applying does nothing.
		/// </summary>
		public Command FilterAppliedCommand { get; set; }

		public StepUpsFilterControl()
		{
			_checkboxes = new Checkbox[3][];


			var checkboxMargin = new Thickness(8, 0, 0, 0);
			var periodSectionTitleLabel = new LabelDarkPrimary(Filters.PeriodSection)
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = Fonts.LargeSize
			};
			var titleViewSectionTitleLabel = new LabelDarkPrimary(Filters.TitleViewSection)
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = Fonts.LargeSize,
				Margin = new Thickness(0, 8, 0, 0)
			};
			var levelSectionTitleLabel = new LabelDarkPrimary(Filters.LevelSection)
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = Fonts.LargeSize,
				Margin = new Thickness(0, 8, 0, 0)
			};

			_checkboxes[0] = new Checkbox[5];
			_checkboxes[0][0] = new Checkbox { Text = Filters.CurrentPeriod, Margin = checkboxMargin };
			_checkboxes[0][1] = new Checkbox { Text = Filters.PreviousPeriod, Margin = checkboxMargin };
			_checkboxes[0][2] = new Checkbox { Text = Filters.ThreePeriods, Margin = checkboxMargin, IsChecked = true };
			_checkboxes[0][3] = new Checkbox { Text = Filters.SixPeriods, Margin = checkboxMargin };
			_checkboxes[0][4] = new Checkbox { Text = Filters.LastYear, Margin = checkboxMargin };

			_checkboxes[1] = new Checkbox[5];
			_checkboxes[1][0] = new Checkbox { Text = Filters.AllTitle, Margin = checkboxMargin, IsChecked = true };
			_checkboxes[1][1] = new Checkbox { Text = Filters.MSM, Margin = checkboxMargin };
			_checkboxes[1][2] = new Checkbox { Text = Filters.SMs, Margin = checkboxMargin };
			_checkboxes[1][3] = new Checkbox { Text = Filters.Directors, Margin = checkboxMargin };
			_checkboxes[1][4] = new Checkbox { Text = Filters.SDs, Margin = checkboxMargin };

			_checkboxes[2] = new Checkbox[3];
			_checkboxes[2][0] = new Checkbox { Text = Filters.PersonalLevel, Margin = checkboxMargin };
			_checkboxes[2][1] = new Checkbox { Text = Filters.TeamLevel, Margin = checkboxMargin };
			_checkboxes[2][2] = new Checkbox { Text = Filters.AllLevel, Margin = checkboxMargin, IsChecked = true };


			// Column flow with wrapping inside a box of 80% of the display width and 50% of its
			// height, so the groups break into further columns when they exceed that height.
			var filterLayout = new FlexLayout
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = Layouts.DisplayXSizePX * 0.8,
				HeightRequest = Layouts.DisplayYSizePX * 0.5,
				Direction = FlexDirection.Column,
				Wrap = FlexWrap.Wrap,
				JustifyContent = FlexJustify.Start,
				AlignItems = FlexAlignItems.Start,
				AlignContent = FlexAlignContent.SpaceBetween
			};
			filterLayout.Children.Add(periodSectionTitleLabel);
			filterLayout.Children.Add(_checkboxes[0][0]);
			filterLayout.Children.Add(_checkboxes[0][1]);
			filterLayout.Children.Add(_checkboxes[0][2]);
			filterLayout.Children.Add(_checkboxes[0][3]);
			filterLayout.Children.Add(_checkboxes[0][4]);
			filterLayout.Children.Add(titleViewSectionTitleLabel);
			filterLayout.Children.Add(_checkboxes[1][0]);
			filterLayout.Children.Add(_checkboxes[1][1]);
			filterLayout.Children.Add(_checkboxes[1][2]);
			filterLayout.Children.Add(_checkboxes[1][3]);
			filterLayout.Children.Add(_checkboxes[1][4]);
			filterLayout.Children.Add(levelSectionTitleLabel);
			filterLayout.Children.Add(_checkboxes[2][0]);
			filterLayout.Children.Add(_checkboxes[2][1]);
			filterLayout.Children.Add(_checkboxes[2][2]);

			// A relative basis of 1 sizes each section title to the full main axis of the column
			// layout.
			FlexLayout.SetBasis(periodSectionTitleLabel, new FlexBasis(1, true));
			FlexLayout.SetBasis(titleViewSectionTitleLabel, new FlexBasis(1, true));
			FlexLayout.SetBasis(levelSectionTitleLabel, new FlexBasis(1, true));

			var applyButton = new Button
			{
				Text = Filters.Apply,
				BackgroundColor = Colors.Success,
				TextColor = Color.White,
				FontSize = Fonts.MediumSize,
				HeightRequest = 45,
				Margin = new Thickness(0, Layouts.Margin, 0, 0),
				Command = new Command(() =>
				{
					ApplyFilters();
				})
			};

			filterLayout.Children.Add(applyButton);

			FlexLayout.SetBasis(applyButton, new FlexBasis(1, true));

			HorizontalOptions = LayoutOptions.Center;
			VerticalOptions = LayoutOptions.Center;
			Padding = new Thickness(Layouts.Margin, Layouts.Margin);
			BackgroundColor = Colors.CommonCellBackground;
			Content = filterLayout;

			// Wired after the initial IsChecked values are set, so those defaults never pass
			// through `CheckboxCheckedChanged` and `_prevChecks` keeps its preset values.
			InitCheckboxesCommands();
		}


		private void ApplyFilters()
		{
			// Quietly skips building the wrapper when no consumer is attached.
			if (FilterAppliedCommand is null)
				return;
			var wrapper = new StepUpFilterWrapper();
			// The cases cover every index in each group, so each wrapper property is always
			// assigned; for example, `_prevChecks[0]` of 2 (Three periods) gives `ThreePrevious`.
			switch (_prevChecks[0])
			{
				case 0:
					wrapper.PeriodTime = Solnenia_MobileApiModels.Shared.PeriodTime.OnePeriodOnly;
					break;
				case 1:
					wrapper.PeriodTime = Solnenia_MobileApiModels.Shared.PeriodTime.AllPrevious;
					break;
				case 2:
					wrapper.PeriodTime = Solnenia_MobileApiModels.Shared.PeriodTime.ThreePrevious;
					break;
				case 3:
					wrapper.PeriodTime = Solnenia_MobileApiModels.Shared.PeriodTime.SixPrevious;
					break;
				case 4:
					wrapper.PeriodTime = Solnenia_MobileApiModels.Shared.PeriodTime.TwelvePrevious;
					break;
			}
			switch (_prevChecks[1])
			{
				case 0:
					wrapper.TitlesView = Solnenia_MobileApiModels.Shared.TitlesView.AllTitles;
					break;
				case 1:
					wrapper.TitlesView = Solnenia_MobileApiModels.Shared.TitlesView.ManagerAsHighest;
					break;
				case 2:
					wrapper.TitlesView = Solnenia_MobileApiModels.Shared.TitlesView.ManagerAsLowest;
					break;
				case 3:
					wrapper.TitlesView = Solnenia_MobileApiModels.Shared.TitlesView.DirectorAsLowest;
					break;
				case 4:
					wrapper.TitlesView = Solnenia_MobileApiModels.Shared.TitlesView.SeniorDirectorAsLowest;
					break;
			}
			switch (_prevChecks[2])
			{
				case 0:
					wrapper.Level = Solnenia_MobileApiModels.Shared.LevelType.Personal;
					break;
				case 1:
					wrapper.Level = Solnenia_MobileApiModels.Shared.LevelType.Team;
					break;
				case 2:
					wrapper.Level = Solnenia_MobileApiModels.Shared.LevelType.All;
					break;
			}

			FilterAppliedCommand.Execute(wrapper);
		}

		private void InitCheckboxesCommands()
		{
			// Gives every box in every group a command bound to its own group and option position.
			for (int i = 0; i < _checkboxes.Length; i++)
			{
				for (int j = 0; j < _checkboxes[i].Length; j++)
				{
					_checkboxes[i][j].CheckedChangeCommand = CreateCommand(i, j);
				}		
			}
		}

		/// <summary>
		/// Taking `row` and `column` as method parameters gives each lambda its own copy, whereas a
		/// lambda in the loop would capture the shared loop variables and see their final values.
		/// The parameter is cast to bool, so the checkbox must pass its new checked state.
		/// </summary>
		private Command CreateCommand(int row, int column) => new Command((param) => CheckboxCheckedChanged((bool)param, row, column));

		private void CheckboxCheckedChanged(bool isChecked, int row, int column)
		{
			// An uncheck of the currently selected box is undone by checking it again, so a group
			// can never end up with no selection; unchecks of other boxes are ignored.
			if (!isChecked)
			{
				if (_prevChecks[row] == column)
				{
					_checkboxes[row][column].IsChecked = true;
				}
			}
			else
			{
				// The new index is stored before clearing the other boxes, so if clearing them
				// raises this handler with false, the stored index no longer matches those boxes
				// and they stay unchecked.
				_prevChecks[row] = column;
				for (int i = 0; i < _checkboxes[row].Length; i++)
				{
					if (i != column)
					{
						_checkboxes[row][i].IsChecked = false;
					}
				}
			}
		}
	}
}
