using Solnenia;
using CyvaLio.Controllers;
using CyvaLio.Models;
using CyvaLio.Services;
using CyvaLio.Styles;
using CyvaLio.ViewModels.Dashboard;
using CyvaLio.ViewModels.Settings;
using CyvaLio.Views.Back_End;
using CyvaLio.Views.Dashboard.Cells;
using CyvaLio.Views.Orders;
using SQLite;
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvaLio.Views.Dashboard
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DashboardView : ContentPage
	{
		private double _width;
		private double _height;
		private static CarouselView globalCarousel { get; set; }
		private int _totalImages;
		private bool _shouldRotate = true;
		public DashboardView(DashboardViewModel context = null, double width = 0, double height = 0)
		{
			InitializeComponent();
			MainCarouselControl.ItemTemplate = CarouselItemTemplate;
			Indicators.IndicatorTemplate = IndicatorItemTemplate;
			StepUpsList.ItemTemplate = UpcomingUpItemTemplate;
			// The picked step-up has opened its profile by now; clearing the pick lets the same card open it again.
			StepUpsList.SelectionChanged += (s, e) => StepUpsList.SelectedItem = null;
			NewsList.ItemTemplate = NewsItemTemplate;
			// The static carousel is cleared on every construction, so a reference left by an
			// earlier instance is never reused; it is set again only when a view model is passed
			// in.
			globalCarousel = null;

			if (context != null)
			{
				BindingContext = context;
				globalCarousel = MainCarouselControl;
				var carouselHeight = GetCarouselHeight(width, height);
				globalCarousel.HeightRequest = carouselHeight;
				globalCarousel.ItemTemplate = new DataTemplate(() => { return new CarouselCell(); });
			}
			else
			{
				BindingContext = new DashboardViewModel(this, new Command(count =>
				{
					StartRotatingImage((int)count);
				}));
			}

			// Since we're loading in a non-standard way - have to manually subscribe to updates as this page appears ordinarily/normally, then set the global color values that were just applied
			MessagingCenter.Subscribe<ManageDisplayViewModel>(this, "ForceRefresh", (sender) =>
				{ // This logic must be included on every otherwise-empty view that will be cached.
					App.UpdatePageStyle(this, GetType(), BindingContext, _width, _height);
					Resources["Logo"] = Icons.Logo;
				});
		}

		private void StartRotatingImage(int total)
		{
			_totalImages = total;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Runs only when the size really changes, since this override can be called repeatedly
			// with the same values; fields start at zero, so the first real allocation always
			// passes.
			if (_width != width || _height != height)
			{
				_width = width;
				_height = height;
				var carouselHeight = GetCarouselHeight(width, height);
				CarouselView carousel = globalCarousel == null ? MainCarouselControl : globalCarousel;
				// Re-centres the current item without animation before the height changes, so the
				// visible image stays the same after rotation.
				carousel.ScrollTo(carousel.Position, -1, ScrollToPosition.Center, false);
				carousel.HeightRequest = carouselHeight;
				carousel.ItemTemplate = new DataTemplate(() => { return new CarouselCell(); });
			}
		}
		/// <summary>
		/// Expression-bodied property, so every read builds a new DataTemplate; each template
		/// creates a fresh cell per item.
		/// </summary>
		private DataTemplate CarouselItemTemplate => new DataTemplate(() => new CarouselCell());

		/// <summary>
		/// Transparent 10x10 dot per carousel page.
		/// </summary>
		private DataTemplate IndicatorItemTemplate => new DataTemplate(() => new BoxView
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			WidthRequest = 10,
			HeightRequest = 10,
			BackgroundColor = Color.Transparent
		});

		private DataTemplate UpcomingUpItemTemplate => new DataTemplate(() => new UpcomingUpControl());

		private DataTemplate NewsItemTemplate => new DataTemplate(() => new DashboarNewsCell());

		public double GetCarouselHeight(double width, double height)
		{
			// Wider than tall is treated as landscape: the carousel takes half the display height.
			if (width > height)
			{ // Height set explicitly here since other views won't have one
				return Layouts.DisplayYSizePX * 0.50;
			}
			else
			{
				// Portrait height is the dashboard image's: the width inside both margins at 55:26.
				return Layouts.DashboardImageHeight;
			}
		}
	}
}
