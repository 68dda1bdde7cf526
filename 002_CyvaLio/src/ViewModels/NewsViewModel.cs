/*
 * Loads company news, sorted newest first, into a bound list and keeps a second copy that
 * searching never changes. Selecting an item fetches its full content and shows it as HTML. The
 * filter sheet re-sorts whatever the list shows now. A search removes non-matching items from the
 * bound list in place, and clearing the search text restores the master copy.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;

using Solnenia_MobileApiModels.ResponseModels;

using CyvaLio.Localization.Resources;


namespace CyvaLio.ViewModels
{
	class NewsViewModel : ViewModelBase
	{
		bool _isHeaderEnabled;
		bool _isListEnabled;
		bool _isSearching;

		GetCompanyNewsItemReply _getCompanyNewsItemReply;

		CompanyNewsReply _currentNews;

		ObservableCollection<CompanyNewsReply> _newsList = new ObservableCollection<CompanyNewsReply>();
		/// <summary>
		/// Master list in newest-first order; sorting and searching leave it unchanged, and
		/// searches and resets read from it.
		/// </summary>
		List<CompanyNewsReply> _newsUnchanged = new List<CompanyNewsReply>();

		WebViewSource _newsSource;

		string _searchText { get; set; }

		public bool IsHeaderEnabled
		{
			get { return _isHeaderEnabled; }
			set
			{
				_isHeaderEnabled = value;
				OnPropertyChanged(nameof(IsHeaderEnabled));
			}
		}

		public bool IsListEnabled
		{
			get { return _isListEnabled; }
			set
			{
				_isListEnabled = value;
				OnPropertyChanged(nameof(IsListEnabled));
			}
		}

		public bool IsSearching
		{
			get { return _isSearching; }
			set
			{
				_isSearching = value;
				OnPropertyChanged(nameof(IsSearching));
			}
		}

		public GetCompanyNewsItemReply GetCompanyNewsItemReply
		{
			get { return _getCompanyNewsItemReply; }
			set
			{
				_getCompanyNewsItemReply = value;
				OnPropertyChanged(nameof(GetCompanyNewsItemReply));
			}
		}

		public CompanyNewsReply CurrentNews
		{
			get { return _currentNews; }
			set
			{
				_currentNews = value;
				OnPropertyChanged(nameof(CurrentNews));
			}
		}

		public ObservableCollection<CompanyNewsReply> NewsList
		{
			get { return _newsList; }
			set
			{
				_newsList = value;
				OnPropertyChanged(nameof(NewsList));
			}
		}

		public Command SelectedNewsCommand { get; set; }
		public Command FilterCommand { get; set; }
		public Command OpenSearchCommand { get; set; }
		public Command SearchCommand { get; set; }
		public Command SearchTextChangedCommand { get; set; }
		public Command SearchUnfocusedCommand { get; set; }

		public WebViewSource NewsSource
		{
			get { return _newsSource; }
			set
			{
				_newsSource = value;
				OnPropertyChanged(nameof(NewsSource));
			}
		}

		/// <summary>
		/// A newsId of 0 opens no item; any other id is opened once loading finishes.
		/// </summary>
		public NewsViewModel(Page context, int newsId) : base(context)
		{
			IsListEnabled = true;

			SelectedNewsCommand = new Command((param) => { OnSelectedNews(param); });
			FilterCommand = new Command(() => { OnFilter(); });
			OpenSearchCommand = new Command(() => { OnSearchOpened(); });
			SearchCommand = new Command((param) => { OnSearched(param); });
			SearchTextChangedCommand = new Command((param) => { OnSearchTextChanged(param); });
			SearchUnfocusedCommand = new Command(() => { OnSearchUnfocused(); });

			GetNews(newsId);
		}

		/// <summary>
		/// Failures are passed to SetDataError, and IsBusy is cleared after both the success and
		/// the error path.
		/// </summary>
		async void GetNews(int newsId)
		{
			IsBusy = true;

			try
			{
				var reply = await App.MobileApi.CompanyService.GetCompanyNews();

				var news = reply.CompanyNews.OrderByDescending(e => e.CreatedDate).AsEnumerable();

				// Both lists are built from the same ordered sequence, so the master copy and the
				// first display share the same order.
				_newsUnchanged = new List<CompanyNewsReply>(news);
				NewsList = new ObservableCollection<CompanyNewsReply>(news);

				if (newsId != 0)
				{
					// If no item has this id, FirstOrDefault returns null and OnSelectedNews
					// returns at its type check.
					OnSelectedNews(_newsList.FirstOrDefault(e => e.NewsId == newsId));
				}
			}
			catch (Exception newsException)
			{
				await SetDataError(newsException);
			}

			IsBusy = false;
		}

		async void OnSelectedNews(object news)
		{
			try
			{
				// The pattern rejects null as well as any parameter that is not a news reply.
				if (!(news is CompanyNewsReply companyNews))
				{
					return;
				}

				GetCompanyNewsItemReply = await App.MobileApi.CompanyService.GetCompanyNewsItem(companyNews.NewsId);                

				NewsSource = new HtmlWebViewSource
				{
					Html = GetCompanyNewsItemReply.Content
				};

				// The header is shown only after the fetch and source assignment succeed.
				IsHeaderEnabled = true;
			}
			catch (Exception e)
			{
				await SetDataError(e);
			}
		}

		/// <summary>
		/// Offers four sort options marked with up and down arrows and matches the answer by
		/// string; Cancel or dismissing the sheet matches none, so the list is left unchanged.
		/// </summary>
		async void OnFilter()
		{
			char chAsc = '\u2191';
			char chDesc = '\u2193';

			string optionNameAsc = $"{Labels.FilterName} {chAsc}";
			string optionNameDesc = $"{Labels.FilterName} {chDesc}";
			string optionDateAsc = $"{Labels.FilterDate} {chAsc}";
			string optionDateDesc = $"{ Labels.FilterDate} { chDesc}";

			string[] options = new string[] { optionNameAsc, optionNameDesc, optionDateAsc, optionDateDesc };

			string answer = await Alert.DisplayActionSheet(Labels.FilterTitle, Labels.Cancel, null, options);

			if (answer == optionNameAsc)
			{
				OrderNewsByName(true);
			}
			else if (answer == optionNameDesc)
			{
				OrderNewsByName(false);
			}
			else if (answer == optionDateAsc)
			{
				OrderNewsByDate(true);
			}
			else if (answer == optionDateDesc)
			{
				OrderNewsByDate(false);
			}
		}

		/// <summary>
		/// Sorts the list as currently shown, which may be filtered, by Description, and replaces
		/// the bound collection.
		/// </summary>
		void OrderNewsByName(bool asc)
		{
			if (asc)
			{
				NewsList = new ObservableCollection<CompanyNewsReply>(
				   NewsList.OrderBy(e => e.Description));
			}
			else
			{
				NewsList = new ObservableCollection<CompanyNewsReply>(
				   NewsList.OrderByDescending(e => e.Description));
			}
		}

		void OrderNewsByDate(bool asc)
		{
			if (asc)
			{
				NewsList = new ObservableCollection<CompanyNewsReply>(
				   NewsList.OrderBy(e => e.CreatedDate));
			}
			else
			{
				NewsList = new ObservableCollection<CompanyNewsReply>(
				   NewsList.OrderByDescending(e => e.CreatedDate));
			}
		}

		void OnSearchOpened()
		{
			IsSearching = true;
		}

		/// <summary>
		/// Case-insensitive substring match on Description, walking the master list. Non-matches
		/// are removed, and Remove does nothing if an item is already absent. Matches missing from
		/// the list are appended at the end: with A, B, C where B was hidden, a wider search puts B
		/// after C.
		/// </summary>
		void OnSearched(object param)
		{
			string searchText = (string)param;

			foreach (CompanyNewsReply news in _newsUnchanged)
			{
				if (!news.Description.ToLower().Contains(searchText.ToLower()))
				{
					NewsList.Remove(news);
				}
				else if (!NewsList.Contains(news))
				{
					NewsList.Add(news);
				}
			}
		}

		/// <summary>
		/// Only empty text resets the list, in master order; any other text is just stored until
		/// SearchCommand runs.
		/// </summary>
		void OnSearchTextChanged(object param)
		{
			_searchText = param as string;

			if (string.IsNullOrEmpty(_searchText))
			{
				NewsList = new ObservableCollection<CompanyNewsReply>(_newsUnchanged);
			}
		}

		/// <summary>
		/// The search bar closes on losing focus only while no search text is entered.
		/// </summary>
		void OnSearchUnfocused()
		{
			if (string.IsNullOrEmpty(_searchText))
			{
				IsSearching = false;
			}
		}
	}
}
