/*
 * Maps integer rank codes to localized names. The codes are constants so both lookup methods can
 * switch on them. GetDescription returns the long name and GetShortDescription the short one, and
 * both send unknown codes to a fallback string. All holds every rank except NoRank in ascending
 * order, and Min and Max read its two ends.
 */
using CyvaLio.Utilities;

namespace CyvaLio.Settings.Lookups
{
	using Resources = CyvaLio.Localization.Resources.Ranks;

	public static class Ranks
	{
		/// <summary>
		/// Codes rise with rank but leave gaps (40, 42, 45, 50, 70), so the next or previous rank
		/// can't be found by adding or subtracting; use All instead. NoRank is -1 and is not in
		/// All.
		/// </summary>
		public const int
			Distributor = 10,
			Manager = 20,
			SeniorManager = 30,
			QualifiedSeniorManager = 40,
            ExecutiveManager = 42,
            Director = 45,
			QualifiedDirector = 50,
			SaphireDirector = 70,
			OneRubyDirector = 80,
			TwoRubyDirector = 90,
			ThreeRubyDirector = 100,
			FourRubyDirector = 110,
			FiveRubyDirector = 120,
			OneDiamondDirector = 130,
			TwoDiamondDirector = 140,
			ThreeDiamondDirector = 150,
			FourDiamondDirector = 160,
			FiveDiamondDirector = 170,
		    NoRank = -1;

		/// <summary>
		/// Min and Max index All rather than the constants, so they are right only while All stays
		/// sorted. With the current list, Min is 10 (Distributor) and Max is 170
		/// (FiveDiamondDirector).
		/// </summary>
		public static int Min => All[0];
		public static int Max => All[All.Length - 1];

		/// <summary>
		/// Only Distributor varies. The customer type picks one of two wordings and
		/// IsAmericaCustomer picks the US/CA variant, giving four possible strings. Codes with no
		/// case, such as 0 or 60, return Rank_000.
		/// </summary>
		public static string GetDescription(int rankID, int customerType)
		{
			switch (rankID)
			{
			    case NoRank:
			        return Resources.NoRank;
				case Distributor:
				    // A distributor's customer type gets one wording; any other value, including 0,
				    // gets the "_M" wording.
				    if (customerType == Models.Customers.CustomerType.Distributor)
				    {
				        // The region check reads App.Identity on every call, so the same rank code
				        // can yield different text for different identities.
				        if (App.Identity.IsAmericaCustomer())
				        {
				            return Resources.Rank_010_US_CA;
				        }

				        return Resources.Rank_010;
                    }
                    else
				    {
				        if (App.Identity.IsAmericaCustomer())
				        {
				            return Resources.Rank_010_M_US_CA;
				        }

				        return Resources.Rank_010_M;
                    }
				case Manager:
					return Resources.Rank_020;
				case SeniorManager:
					return Resources.Rank_030;
				case QualifiedSeniorManager:
					return Resources.Rank_040;
			case ExecutiveManager:
				return Resources.Rank_042;
			case Director:
					return Resources.Rank_045;
			case QualifiedDirector:
					return Resources.Rank_050;
				case SaphireDirector:
					return Resources.Rank_070;
				case OneRubyDirector:
					return Resources.Rank_080;
				case TwoRubyDirector:
					return Resources.Rank_090;
				case ThreeRubyDirector:
					return Resources.Rank_100;
				case FourRubyDirector:
					return Resources.Rank_110;
				case FiveRubyDirector:
					return Resources.Rank_120;
				case OneDiamondDirector:
					return Resources.Rank_130;
				case TwoDiamondDirector:
					return Resources.Rank_140;
				case ThreeDiamondDirector:
					return Resources.Rank_150;
				case FourDiamondDirector:
					return Resources.Rank_160;
				case FiveDiamondDirector:
					return Resources.Rank_170;
				default:
					return Resources.Rank_000;
			}
		}

        /// <summary>
        /// Short-name counterpart of GetDescription. Here Distributor varies only by region, not by
        /// customer type, and unlisted codes such as 25 fall to Short_000.
        /// </summary>
        public static string GetShortDescription(int rankID)
        {
            switch (rankID)
            {
                case NoRank:
                    return Resources.NoRank;
                case Distributor:
                    if (App.Identity.IsAmericaCustomer())
                    {
                        return Resources.Short_010_US_CA;
                    }

                    return Resources.Short_010;
                case Manager:
                    return Resources.Short_020;
                case SeniorManager:
                    return Resources.Short_030;
                case QualifiedSeniorManager:
                    return Resources.Short_040;
                case ExecutiveManager:
                    return Resources.Short_042;
                case Director:
                    return Resources.Short_045;
                case QualifiedDirector:
                    return Resources.Short_050;
                case SaphireDirector:
                    return Resources.Short_070;
                case OneRubyDirector:
                    return Resources.Short_080;
                case TwoRubyDirector:
                    return Resources.Short_090;
                case ThreeRubyDirector:
                    return Resources.Short_100;
                case FourRubyDirector:
                    return Resources.Short_110;
                case FiveRubyDirector:
                    return Resources.Short_120;
                case OneDiamondDirector:
                    return Resources.Short_130;
                case TwoDiamondDirector:
                    return Resources.Short_140;
                case ThreeDiamondDirector:
                    return Resources.Short_150;
                case FourDiamondDirector:
                    return Resources.Short_160;
                case FiveDiamondDirector:
                    return Resources.Short_170;
                default:
                    return Resources.Short_000;
            }
        }

        /// <summary>
        /// Adding a rank needs a constant, a case in both switches and an entry here at its sorted
        /// position. Without them, Min and Max can be wrong and its name falls to the default
        /// string.
        /// </summary>
        public static readonly int[] All = new int[]
        {
            Distributor, Manager, SeniorManager, QualifiedSeniorManager, ExecutiveManager, Director,
            QualifiedDirector, SaphireDirector, OneRubyDirector, TwoRubyDirector, ThreeRubyDirector, FourRubyDirector, FiveRubyDirector,
            OneDiamondDirector, TwoDiamondDirector, ThreeDiamondDirector, FourDiamondDirector, FiveDiamondDirector
        };
	}
}
