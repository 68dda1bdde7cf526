// Stand-in for the app's server, which can't be had here: an ASP.NET Core app on localhost that
// serves every route the client in 001_SyraRioServices calls. Its state is loaded from data.json
// beside it and held in memory; sign-in checks the accounts there and issues the bearer tokens that
// every other route requires. Write routes change the state, so the next read sees the change.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using QRCoder;

namespace Backend
{
    public static class BackendServer
    {
        /// <summary>
        /// Builds the server on the given address (else --urls, else http://localhost:5080) with a
        /// fresh copy of the data file.
        /// </summary>
        public static WebApplication Create(string[] args, string url = null)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            if (url != null || builder.Configuration["urls"] == null)
            {
                builder.WebHost.UseUrls(url ?? "http://localhost:5080");
            }
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

            var app = builder.Build();
            var state = new State(Path.Combine(AppContext.BaseDirectory, "data.json"));
            app.Use(async (ctx, next) =>
            {
                // Only sign-in, refresh, the members' photos and the media files, which image
                // views and downloads load without the token, go without one.
                var path = ctx.Request.Path.Value.ToLowerInvariant();
                var auth = ctx.Request.Headers.Authorization.ToString();
                if (path == "/login/login" || path == "/login/refresh" || path == "/customer/avatar" || path.StartsWith("/media/file/"))
                {
                    await next();
                }
                else if (auth.StartsWith("Bearer ") && state.CustomerOfToken(auth.Substring(7)) is int id)
                {
                    ctx.Items["customer"] = id;
                    await next();
                }
                else
                {
                    ctx.Response.StatusCode = 401;
                }
            });
            Map(app, state);
            return app;
        }

        /// <summary>
        /// Starts the server in-process, for tests.
        /// </summary>
        public static async Task<WebApplication> StartAsync(string url)
        {
            var app = Create(new string[0], url);
            await app.StartAsync();
            return app;
        }

        static int Me(HttpContext ctx) => (int)ctx.Items["customer"];

        static void Map(WebApplication app, State s)
        {
            // Every handler runs under the state's lock, so writes and reads don't interleave.
            IResult Lock(Func<IResult> f) { lock (s) { return f(); } }

            var login = app.MapGroup("login");
            login.MapPost("login", (JsonObject r) => Lock(() => s.Login(r)));
            login.MapPost("refresh", (JsonObject r) => Lock(() => s.Refresh(r)));
            login.MapGet("getSilentLoginUrl", (HttpContext c, string action, int customerID) => Lock(() =>
            {
                var site = s.Customer(customerID > 0 ? customerID : Me(c));
                return site == null ? Results.NotFound() : Results.Json(string.Format((string)s.Data["SiteUrls"][action], (string)site["WebAlias"]) + "?sso=" + s.IssueToken(Me(c)));
            }));
            login.MapGet("getEnrollmentUrl", (int customerID, string enrollmentType) => Lock(() =>
            {
                var customer = s.Customer(customerID);
                return customer == null ? Results.NotFound() : Results.Json(string.Format((string)s.Data["SiteUrls"]["Enrollment"], (string)customer["WebAlias"], enrollmentType.ToLowerInvariant()));
            }));
            login.MapGet("verifyEmailExist", (HttpContext c, string email) => Lock(() =>
                Results.Json(s.All("Customers").Any(x => (int)x["CustomerId"] != Me(c) && string.Equals((string)x["Email"], email, StringComparison.OrdinalIgnoreCase)))));

            var customer = app.MapGroup("customer");
            customer.MapGet("getCustomers", (int customerID) => Lock(() =>
                Results.Json(new JsonObject { ["Customers"] = new JsonArray(s.Customer(customerID) is JsonObject x ? new JsonNode[] { s.CustomerReply(x) } : new JsonNode[0]) })));
            customer.MapGet("getCustomerWallItems", (HttpContext c) => Lock(() => Results.Json(s.Wall(Me(c)))));
            customer.MapGet("getCustomerWallDownlineItems", (int customerID) => Lock(() => Results.Json(s.Wall(customerID))));
            customer.MapGet("getCustomerBilling", (HttpContext c) => Lock(() =>
            {
                var billing = s.Billing(Me(c));
                return Results.Json(new JsonObject { ["PrimaryCreditCard"] = billing["PrimaryCreditCard"]?.DeepClone(), ["SecondaryCreditCard"] = billing["SecondaryCreditCard"]?.DeepClone() });
            }));
            customer.MapPost("updateCustomer", (HttpContext c, JsonObject r) => Lock(() =>
            {
                var me = s.Customer(Me(c));
                foreach (var field in new[] { "FirstName", "LastName", "Company", "Email", "Phone", "Phone2", "MobilePhone" })
                {
                    me[field] = r[field]?.DeepClone();
                }
                return Results.Json(true);
            }));
            customer.MapPost("updateCustomerPayable", (HttpContext c, JsonObject r) => Lock(() =>
            {
                var me = s.Customer(Me(c));
                me["PayableType"] = r["PayableType"]?.DeepClone();
                if (r["PayableToName"] != null)
                {
                    me["PayableToName"] = r["PayableToName"].DeepClone();
                }
                return Results.Json(true);
            }));
            customer.MapGet("avatar", (int customerID) => Lock(() =>
                Results.File(s.Avatars.TryGetValue(customerID, out var image) ? image : BlankImage, "image/png")));
            customer.MapPost("setAvatar", (HttpContext c, JsonObject r) => Lock(() =>
            {
                s.Avatars[Me(c)] = Convert.FromBase64String((string)r["Image"]);
                return Results.Json(true);
            }));
            customer.MapPost("removeAvatar", (HttpContext c) => Lock(() => Results.Json(s.Avatars.Remove(Me(c)))));
            customer.MapGet("getOrders", (HttpContext c, int page, int rowCount) => Lock(() =>
                Results.Json(new JsonArray(s.Mine("Orders", Me(c)).OrderByDescending(x => (DateTime)x["OrderDate"]).Skip((Math.Max(page, 1) - 1) * rowCount).Take(rowCount)
                    .Select(x => s.Priced(x, "Recipeint")).ToArray()))));
            customer.MapGet("getAutoOrders", (HttpContext c, int page, int rowCount) => Lock(() =>
                Results.Json(new JsonArray(s.Mine("AutoOrders", Me(c)).OrderBy(x => (int)x["AutoOrderID"]).Skip((Math.Max(page, 1) - 1) * rowCount).Take(rowCount)
                    .Select(x => s.Priced(x, "Recipient")).ToArray()))));
            customer.MapPost("setAddress", (HttpContext c, JsonObject r) => Lock(() =>
            {
                // AddressType: Main 0, Mail 1, Other 2 and Shipping 3, the last two kept as Other.
                var prefix = new[] { "Main", "Mail", "Other", "Other" }[(int)r["Type"]];
                var me = s.Customer(Me(c));
                foreach (var field in new[] { "Address1", "Address2", "City", "State", "Zip", "Country" })
                {
                    me[prefix + field] = r[field]?.DeepClone();
                }
                return Results.Json(true);
            }));
            customer.MapGet("getCustomerSite", (int customerID) => Lock(() =>
                s.Customer(customerID) is JsonObject x ? Results.Json(new JsonObject { ["WebAlias"] = (string)x["WebAlias"] }) : Results.NotFound()));

            var account = app.MapGroup("account");
            account.MapGet("getQR", (string url, string background, string foreground) =>
            {
                var code = QRCodeGenerator.GenerateQrCode(url, QRCodeGenerator.ECCLevel.Q);
                return Results.File(new PngByteQRCode(code).GetGraphic(10, Rgb(foreground), Rgb(background)), "image/png");
            });
            account.MapGet("getAccountDirectDeposit", (HttpContext c) => Lock(() =>
                Results.Json(s.Mine("DirectDeposits", Me(c)).FirstOrDefault()?.DeepClone() ?? new JsonObject())));
            account.MapPost("setAccountDirectDeposit", (HttpContext c, JsonObject r) => Lock(() =>
            {
                var deposit = (JsonObject)r.DeepClone();
                var number = (string)deposit["BankAccountNumber"] ?? "";
                deposit.Remove("BankAccountNumber");
                // The full number is never sent back, only its last four digits.
                deposit["BankAccountNumberDisplay"] = number.Length > 4 ? new string('*', number.Length - 4) + number.Substring(number.Length - 4) : number;
                deposit["CustomerID"] = Me(c);
                s.Remove("DirectDeposits", x => (int)x["CustomerID"] == Me(c));
                s.Array("DirectDeposits").Add(deposit);
                return Results.Json(true);
            }));
            account.MapPost("setAccountCreditCardToken", (HttpContext c, JsonObject r) => Lock(() => s.SetCard(Me(c), r)));
            account.MapPost("setAccountChecking", (HttpContext c, JsonObject r) => Lock(() =>
            {
                var checking = (JsonObject)r.DeepClone();
                checking["CustomerID"] = Me(c);
                s.Remove("CheckingAccounts", x => (int)x["CustomerID"] == Me(c));
                s.Array("CheckingAccounts").Add(checking);
                return Results.Json(s.Mine("CheckingAccounts", Me(c)).Any());
            }));

            var regions = app.MapGroup("regions");
            regions.MapGet("getCountries", () => Lock(() => Results.Json(s.Data["Countries"])));
            regions.MapGet("getRegions", (string countryCode) => Lock(() =>
                Results.Json(s.Clone(s.All("Regions").Where(x => (string)x["CountryCode"] == countryCode)))));

            var leads = app.MapGroup("leads");
            leads.MapGet("getLeads", (HttpContext c) => Lock(() => Results.Json(s.Clone(s.Mine("Leads", Me(c))))));
            leads.MapGet("getLead", (HttpContext c, Guid leadID) => Lock(() =>
                s.Mine("Leads", Me(c)).FirstOrDefault(x => (Guid)x["LeadID"] == leadID) is JsonObject lead ? Results.Json(lead) : Results.NotFound()));
            leads.MapPost("saveLead", (HttpContext c, JsonObject r) => Lock(() =>
            {
                var lead = (JsonObject)r.DeepClone();
                lead["CustomerID"] = Me(c);
                if ((Guid?)lead["LeadID"] is Guid id && id != Guid.Empty)
                {
                    // An update replaces the member's lead of that ID.
                    if (s.Remove("Leads", x => (int)x["CustomerID"] == Me(c) && (Guid)x["LeadID"] == id) == 0)
                    {
                        return Results.Json(false);
                    }
                }
                else
                {
                    lead["LeadID"] = Guid.NewGuid();
                }
                s.Array("Leads").Add(lead);
                return Results.Json(true);
            }));
            leads.MapPost("deleteLead", (HttpContext c, JsonObject r) => Lock(() =>
                Results.Json(s.Remove("Leads", x => (int)x["CustomerID"] == Me(c) && (Guid)x["LeadID"] == (Guid)r["LeadID"]) > 0)));

            var company = app.MapGroup("company");
            company.MapGet("getCompanyNews", () => Lock(() => Results.Json(new JsonObject
            {
                ["CompanyNews"] = new JsonArray(s.All("News").OrderByDescending(x => (DateTime)x["CreatedDate"])
                    .Select(x => (JsonNode)new JsonObject { ["NewsId"] = (int)x["NewsId"], ["Description"] = (string)x["Description"], ["CreatedDate"] = (DateTime)x["CreatedDate"] }).ToArray())
            })));
            company.MapGet("getCompanyNewsItem", (int newsID) => Lock(() =>
                s.All("News").FirstOrDefault(x => (int)x["NewsId"] == newsID) is JsonObject news ? Results.Json(news) : Results.NotFound()));

            company.MapGet("getBanners", (HttpContext c) => Lock(() => Results.Json(Absolute(c, s.Clone(s.All("Banners")), "ImageUrl", "Url"))));

            var ranks = app.MapGroup("ranks");
            ranks.MapGet("getRanks", () => Lock(() => Results.Json(new JsonArray(s.All("Ranks").Select(s.RankReply).ToArray()))));
            ranks.MapGet("getCustomerRanksProgress", (int customerID) => Lock(() =>
                Results.Json(new JsonArray(s.All("Ranks").Select(rank => (JsonNode)new JsonObject
                {
                    ["RankID"] = (int)rank["RankID"],
                    ["RankDescription"] = (string)rank["RankDescription"],
                    ["Progress"] = Math.Round(s.Qualifications(customerID, rank).Average(q => (decimal)q["Completed"]), 2)
                }).ToArray()))));
            ranks.MapGet("getCustomerRankQualifications", (int customerID, int rankID) => Lock(() =>
                s.Rank(rankID) is JsonObject rank ? Results.Json(new JsonObject
                {
                    ["CustomerID"] = customerID,
                    ["RankID"] = rankID,
                    ["RankDescription"] = (string)rank["RankDescription"],
                    ["Qualifications"] = new JsonArray(s.Qualifications(customerID, rank).ToArray())
                }) : Results.NotFound()));
            ranks.MapGet("getCustomerPaidRank", (int customerID, int? periodID) => Lock(() =>
            {
                // A past period gives the rank it was paid at, else the current rank.
                var paid = s.All("Commissions").FirstOrDefault(x => (int)x["CustomerID"] == customerID && periodID != null && (int)x["Period"]["PeriodID"] == periodID);
                var rankID = paid != null ? (int)paid["PaidRankID"] : (int?)s.Customer(customerID)?["RankId"];
                return rankID == null ? Results.NotFound() : Results.Json(s.RankReply(s.Rank(rankID.Value)));
            }));
            ranks.MapGet("getDownlineRankScores", (int customerID, int page, int rowCount) => Lock(() =>
                Results.Json(new JsonArray(s.All("Customers").Where(x => (int)x["EnrollerId"] == customerID)
                    .OrderByDescending(x => (int)x["RankId"]).Skip((Math.Max(page, 1) - 1) * rowCount).Take(rowCount)
                    .Select(s.RankScore).ToArray()))));
            ranks.MapGet("getNewStepUps", (int customerID, string periodTime, string titlesView, string level) => Lock(() =>
                Results.Json(new JsonArray(s.StepUps(customerID, periodTime, titlesView, level).ToArray()))));

            var commissions = app.MapGroup("commissions");
            commissions.MapGet("getRealTimeCommissions", (int customerID) => Lock(() =>
                Results.Json(new JsonArray(s.Commissions(customerID, true).Select(x => s.Commission(x, true)).ToArray()))));
            commissions.MapGet("getHistoricalCommissions", (int customerID, int page) => Lock(() =>
                Results.Json(new JsonArray(s.Commissions(customerID, false).OrderByDescending(x => (DateTime)x["Period"]["EndDate"])
                    .Skip(page * 10).Take(10).Select(x => s.Commission(x, false)).ToArray()))));
            commissions.MapGet("getHistoricalCommissionBonuses", (int customerID, int commissionRunID) => Lock(() =>
                Results.Json(new JsonArray(s.Commissions(customerID, false).Where(x => (int)x["CommissionRunID"] == commissionRunID)
                    .SelectMany(x => s.Bonuses(x)).Select(b => { b["CustomerID"] = customerID; b["CommissionRunID"] = commissionRunID; return (JsonNode)b; }).ToArray()))));

            app.MapGet("reporting/getReports", (int categoryID) => Lock(() =>
                Results.Json(s.Clone(s.All("Reports").Where(x => (int)x["CategoryID"] == categoryID)))));

            app.MapPost("payment/generateCreditCardToken", (JsonObject r) => Lock(() => s.CardToken(r)));

            app.MapPost("pushNotification/register", (HttpContext c) => Lock(() =>
                Results.Json(new JsonObject { ["CompanyID"] = (int)s.Data["CompanyID"], ["CustomerID"] = Me(c) })));

            var media = app.MapGroup("media");
            media.MapGet("webCategories", () => Lock(() =>
                Results.Json(s.Clone(s.All("MediaCategories").Where(x => (string)x["ParentID"] == (string)s.Data["BaseShareGuid"])))));
            media.MapGet("webSubCategories", (string categoryID) => Lock(() =>
                Results.Json(s.Clone(s.All("MediaCategories").Where(x => Same(x["ParentID"], categoryID))))));
            media.MapGet("fileTypes", (string categoryID, string mediaStatusID) => Lock(() =>
            {
                var files = s.Files(mediaStatusID).Where(f => Same(f["CategoryID"], categoryID)).ToList();
                return Results.Json(s.Clone(s.All("MediaTypes").Where(t => files.Any(f => Same(f["TypeID"], (string)t["TypeID"])))));
            }));
            media.MapGet("getMediaFiles", (HttpContext c, string categoryID, string typeID) => Lock(() =>
                Results.Json(Absolute(c, s.Clone(s.Files(null).Where(f => Same(f["CategoryID"], categoryID) && Same(f["TypeID"], typeID))), "Url", "UrlThumbnail"))));
            media.MapGet("getMediaFilesByName", (HttpContext c, string name, string mediaStatusID) => Lock(() =>
                Results.Json(Absolute(c, s.Clone(s.Files(mediaStatusID).Where(f => ((string)f["Title"]).Contains(name ?? "", StringComparison.OrdinalIgnoreCase))), "Url", "UrlThumbnail"))));
            media.MapGet("getFilesByTag", (HttpContext c, string keyword) => Lock(() =>
                Results.Json(Absolute(c, s.Clone(s.Files(null).Where(f => f["Tags"].AsArray().Any(t => string.Equals((string)t, keyword, StringComparison.OrdinalIgnoreCase)))), "Url", "UrlThumbnail"))));
            // The files themselves: nothing of them is kept here, so each is a blank one of its kind.
            media.MapGet("file/{**name}", (string name) =>
                name.EndsWith(".pdf") ? Results.File(BlankPdf, "application/pdf") : name.EndsWith(".mp4") ? Results.File(new byte[0], "video/mp4") : Results.File(BlankImage, "image/png"));
            media.MapGet("mediaStatus", () => Lock(() => Results.Json(s.Data["MediaStatus"])));
            media.MapGet("tags", () => Lock(() => Results.Json(s.Data["MediaTags"])));

            app.MapGet("challenge/getchallenges", (HttpContext c) => Lock(() => Results.Json(s.Clone(s.Mine("Challenges", Me(c))))));
        }

        /// <summary>
        /// The photo of a member who has none: one transparent pixel.
        /// </summary>
        static readonly byte[] BlankImage = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        static readonly byte[] BlankPdf = System.Text.Encoding.ASCII.GetBytes(
            "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj 2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj 3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 612 792]>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n");

        /// <summary>
        /// The data keeps the server's own files by path; a reply gives their full address.
        /// </summary>
        static JsonArray Absolute(HttpContext c, JsonArray items, params string[] fields)
        {
            foreach (var item in items.OfType<JsonObject>())
            {
                foreach (var field in fields.Where(f => ((string)item[f])?.StartsWith("/") == true))
                {
                    item[field] = $"{c.Request.Scheme}://{c.Request.Host}{(string)item[field]}";
                }
            }
            return items;
        }

        static bool Same(JsonNode id, string other) => Guid.TryParse(other, out var g) && Guid.Parse((string)id) == g;

        /// <summary>
        /// "#RRGGBB" as the RGB bytes QRCoder takes; anything else is black.
        /// </summary>
        static byte[] Rgb(string hex)
        {
            hex = (hex ?? "").TrimStart('#');
            return hex.Length >= 6 ? Enumerable.Range(0, 3).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray() : new byte[3];
        }
    }

    /// <summary>
    /// The server's data, loaded from the data file, and the tokens it has issued.
    /// </summary>
    class State
    {
        public readonly JsonObject Data;
        readonly Dictionary<string, int> _tokens = new Dictionary<string, int>();
        readonly Dictionary<string, int> _refreshTokens = new Dictionary<string, int>();
        readonly Dictionary<string, string> _cardTokens = new Dictionary<string, string>();
        public readonly Dictionary<int, byte[]> Avatars = new Dictionary<int, byte[]>();

        public State(string dataFile)
        {
            Data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
        }

        public JsonArray Array(string name) => Data[name].AsArray();
        public IEnumerable<JsonObject> All(string name) => Array(name).OfType<JsonObject>();
        public IEnumerable<JsonObject> Mine(string name, int customerID) => All(name).Where(x => (int)x["CustomerID"] == customerID);
        public JsonArray Clone(IEnumerable<JsonObject> items) => new JsonArray(items.Select(x => x.DeepClone()).ToArray());
        public JsonObject Customer(int id) => All("Customers").FirstOrDefault(x => (int)x["CustomerId"] == id);
        public JsonObject Rank(int id) => All("Ranks").FirstOrDefault(x => (int)x["RankID"] == id);

        public int Remove(string name, Func<JsonObject, bool> match)
        {
            var gone = All(name).Where(match).ToList();
            gone.ForEach(x => Array(name).Remove(x));
            return gone.Count;
        }

        public int? CustomerOfToken(string token)
        {
            lock (this)
            {
                return _tokens.TryGetValue(token, out var id) ? id : (int?)null;
            }
        }

        public string IssueToken(int customerID)
        {
            var token = Guid.NewGuid().ToString("N");
            _tokens[token] = customerID;
            return token;
        }

        public IResult Login(JsonObject r)
        {
            if (Outdated(r))
            {
                return Status("Deprecated");
            }
            var account = All("Accounts").FirstOrDefault(a => string.Equals((string)a["UserName"], (string)r["UserName"], StringComparison.OrdinalIgnoreCase));
            if (account == null || (string)account["Password"] != (string)r["Password"])
            {
                return Status("Failed");
            }
            if ((bool?)account["Inactive"] == true)
            {
                return Status("Unauthorized");
            }
            return SignIn((int)account["CustomerID"], r["Environment"]);
        }

        /// <summary>
        /// A refresh token works once: it is swapped for a new pair.
        /// </summary>
        public IResult Refresh(JsonObject r)
        {
            if (Outdated(r))
            {
                return Status("Deprecated");
            }
            var refreshToken = (string)r["Token"] ?? "";
            if (!_refreshTokens.Remove(refreshToken, out var customerID))
            {
                return Status("Failed");
            }
            return SignIn(customerID, r["Environment"]);
        }

        /// <summary>
        /// A build of the app below MinAppBuildVersion may neither sign in nor refresh its session.
        /// </summary>
        bool Outdated(JsonObject r) => (int?)r["AppBuildVersion"] < (int)Data["MinAppBuildVersion"];

        static IResult Status(string status) => Results.Json(new JsonObject { ["Status"] = status });

        IResult SignIn(int customerID, JsonNode environment)
        {
            var refreshToken = Guid.NewGuid().ToString("N");
            _refreshTokens[refreshToken] = customerID;
            var customer = Customer(customerID);
            return Results.Json(new JsonObject
            {
                ["Status"] = "Success",
                ["Token"] = IssueToken(customerID),
                ["RefreshToken"] = refreshToken,
                ["SlidingExpiration"] = DateTime.Now.AddMinutes(30),
                ["Environment"] = environment?.DeepClone(),
                ["Identity"] = new JsonObject
                {
                    ["CustomerID"] = customerID,
                    ["FirstName"] = (string)customer["FirstName"],
                    ["LastName"] = (string)customer["LastName"],
                    ["Company"] = (string)customer["Company"],
                    ["Email"] = (string)customer["Email"],
                    ["Country"] = (string)customer["MainCountry"],
                    ["CustomerTypeID"] = (int)customer["CustomerType"]
                }
            });
        }

        /// <summary>
        /// The customer with their addresses written out in full; the rank goes by RankId alone.
        /// </summary>
        public JsonObject CustomerReply(JsonObject customer)
        {
            var reply = customer.DeepClone().AsObject();
            foreach (var kind in new[] { "Main", "Mail", "Other" })
            {
                var parts = new[] { "Address1", "Address2", "City", "State", "Zip", "Country" }.Select(p => (string)customer[kind + p]).Where(p => !string.IsNullOrEmpty(p));
                reply["Full" + kind + "Address"] = string.Join(", ", parts);
            }
            return reply;
        }

        public JsonNode RankReply(JsonObject rank) => rank == null ? null : new JsonObject { ["RankID"] = (int)rank["RankID"], ["RankDescription"] = (string)rank["RankDescription"] };

        /// <summary>
        /// The members enrolled under a customer, at any depth.
        /// </summary>
        public IEnumerable<JsonObject> Downline(int customerID) =>
            All("Customers").Where(x => (int)x["EnrollerId"] == customerID && (int)x["CustomerId"] != customerID)
                .SelectMany(x => new[] { x }.Concat(Downline((int)x["CustomerId"])));

        /// <summary>
        /// The events of a customer and of their downline, newest first.
        /// </summary>
        public JsonObject Wall(int customerID)
        {
            var members = Downline(customerID).Select(x => (int)x["CustomerId"]).Append(customerID).ToHashSet();
            return new JsonObject
            {
                ["CustomerWallItems"] = new JsonArray(All("WallItems").Where(x => members.Contains((int)x["CustomerID"])).OrderByDescending(x => (DateTime)x["Date"])
                    .Select(x => (JsonNode)new JsonObject { ["Text"] = (string)x["Text"], ["Field1"] = (string)x["Field1"], ["Field3"] = ((int)x["CustomerID"]).ToString(), ["Date"] = (DateTime)x["Date"] }).ToArray())
            };
        }

        public JsonObject Billing(int customerID)
        {
            var billing = Mine("Billing", customerID).FirstOrDefault();
            if (billing == null)
            {
                billing = new JsonObject { ["CustomerID"] = customerID, ["PrimaryCreditCard"] = null, ["SecondaryCreditCard"] = null };
                Array("Billing").Add(billing);
            }
            return billing;
        }

        /// <summary>
        /// A token for a card number that passes the Luhn check and has not expired.
        /// </summary>
        public IResult CardToken(JsonObject r)
        {
            var number = new string(((string)r["CreditCardNumber"] ?? "").Where(char.IsDigit).ToArray());
            var month = (int)r["ExpirationMonth"];
            var year = (int)r["ExpirationYear"];
            var sum = number.Reverse().Select((ch, i) => { var d = (ch - '0') * (i % 2 == 1 ? 2 : 1); return d > 9 ? d - 9 : d; }).Sum();
            if (number.Length < 12 || sum % 10 != 0 || month < 1 || month > 12 || year < 1 || new DateTime(year, month, 1).AddMonths(1) <= DateTime.Today)
            {
                return Results.BadRequest();
            }
            var token = "tok_" + Guid.NewGuid().ToString("N");
            _cardTokens[token] = number;
            return Results.Json(token);
        }

        /// <summary>
        /// Saves a tokenized card as the primary (1) or secondary (2) card; a new card (0) takes
        /// the first free slot. An empty token deletes the slot's card.
        /// </summary>
        public IResult SetCard(int customerID, JsonObject r)
        {
            if (string.IsNullOrEmpty((string)r["CreditCardToken"]))
            {
                Billing(customerID)[(int)r["CreditCardAccountType"] == 1 ? "PrimaryCreditCard" : "SecondaryCreditCard"] = null;
                return Results.Json(true);
            }
            if (!_cardTokens.TryGetValue((string)r["CreditCardToken"] ?? "", out var number))
            {
                return Results.BadRequest();
            }
            var billing = Billing(customerID);
            var type = (int)r["CreditCardAccountType"];
            if (type == 0)
            {
                type = billing["PrimaryCreditCard"] == null ? 1 : 2;
            }
            var card = new JsonObject
            {
                ["CreditCardType"] = type,
                ["CreditCardTypeDescription"] = number[0] == '4' ? "Visa" : number[0] == '5' ? "Mastercard" : number[0] == '3' ? "American Express" : "Card",
                ["CreditCardNumberDisplay"] = new string('*', number.Length - 4) + number.Substring(number.Length - 4)
            };
            foreach (var field in new[] { "ExpirationMonth", "ExpirationYear", "BillingName", "BillingAddress", "BillingAddress2", "BillingCity", "BillingState", "BillingZip", "BillingCountry" })
            {
                card[field] = r[field]?.DeepClone();
            }
            billing[type == 1 ? "PrimaryCreditCard" : "SecondaryCreditCard"] = card;
            return Results.Json(true);
        }

        /// <summary>
        /// A rank's requirements against the customer's volumes: Completed is the percent reached,
        /// capped at 100.
        /// </summary>
        public IEnumerable<JsonNode> Qualifications(int customerID, JsonObject rank)
        {
            var volumes = Customer(customerID)?["Volumes"]?.AsObject() ?? new JsonObject();
            foreach (var requirement in rank["Requirements"].AsArray())
            {
                var key = (string)requirement["Key"];
                var isDecimal = requirement["Required"] != null;
                var actual = isDecimal ? (decimal?)volumes[key] ?? 0 : 0;
                var required = isDecimal ? (decimal)requirement["Required"] : 0;
                var qualifies = isDecimal ? actual >= required : (bool?)volumes[key] == true;
                yield return new JsonObject
                {
                    ["QualificationDescription"] = (string)requirement["QualificationDescription"],
                    ["IsDecimalQualification"] = isDecimal,
                    ["IsBooleanQualification"] = !isDecimal,
                    ["Qualifies"] = qualifies,
                    ["ActualAsDecimal"] = actual,
                    ["RequiredAsDecimal"] = required,
                    ["Completed"] = isDecimal ? Math.Round(Math.Min(100m, required == 0 ? 100m : actual * 100m / required), 2) : qualifies ? 100m : 0m
                };
            }
        }

        public JsonNode RankScore(JsonObject customer)
        {
            var rankID = (int)customer["RankId"];
            var next = All("Ranks").FirstOrDefault(x => (int)x["RankID"] > rankID);
            return new JsonObject
            {
                ["CustomerID"] = (int)customer["CustomerId"],
                ["RankID"] = rankID,
                ["RankDescription"] = (string)Rank(rankID)?["RankDescription"],
                ["FirstName"] = (string)customer["FirstName"],
                ["LastName"] = (string)customer["LastName"],
                ["DisplayName"] = $"{customer["FirstName"]} {customer["LastName"]}",
                ["Email"] = (string)customer["Email"],
                ["Phone"] = (string)customer["Phone"],
                ["MobilePhone"] = (string)customer["MobilePhone"],
                ["NextRankID"] = (int?)next?["RankID"],
                ["NextRankDescription"] = (string)next?["RankDescription"],
                ["RankScore"] = next == null ? 100m : Qualifications((int)customer["CustomerId"], next).Average(q => (decimal)q["Completed"])
            };
        }

        /// <summary>
        /// Downline members whose step-up falls in the period asked for (months from now: next is
        /// +1, the current one 0), at the level and titles asked for.
        /// </summary>
        public IEnumerable<JsonNode> StepUps(int customerID, string periodTime, string titlesView, string level)
        {
            Func<int, bool> inPeriod = periodTime switch
            {
                "Next" => m => m == 1,
                "OnePeriodOnly" => m => m == 0,
                "ThreePrevious" => m => m < 0 && m >= -3,
                "SixPrevious" => m => m < 0 && m >= -6,
                "TwelvePrevious" => m => m < 0 && m >= -12,
                _ => m => m < 0
            };
            Func<int, bool> inTitles = titlesView switch
            {
                "ManagerAsHighest" => r => r <= 20,
                "ManagerAsLowest" => r => r >= 20,
                "DirectorAsLowest" => r => r >= 45,
                "SeniorDirectorAsLowest" => r => r >= 50,
                _ => r => true
            };
            return Downline(customerID)
                .Where(x => level == "All" || (level == "Personal") == ((int)x["EnrollerId"] == customerID))
                .Where(x => x["StepUpOffset"] != null && inPeriod((int)x["StepUpOffset"]) && inTitles((int)x["RankId"]))
                .Select(x => (JsonNode)new JsonObject
                {
                    ["CustomerID"] = (int)x["CustomerId"],
                    ["RankID"] = (int)x["RankId"],
                    ["DisplayName"] = $"{x["FirstName"]} {x["LastName"]}",
                    ["StepUpMonth"] = DateTime.Today.AddMonths((int)x["StepUpOffset"]).ToString("MMMM yyyy", CultureInfo.InvariantCulture)
                });
        }

        public IEnumerable<JsonObject> Commissions(int customerID, bool realTime) =>
            Mine("Commissions", customerID).Where(x => ((bool?)x["RealTime"] == true) == realTime);

        public IEnumerable<JsonObject> Bonuses(JsonObject commission) =>
            commission["Bonuses"].AsArray().Select(b => { var bonus = b.DeepClone().AsObject(); bonus["CurrencyCode"] = (string)commission["CurrencyCode"]; return bonus; });

        /// <summary>
        /// The total is the sum of the bonuses; a paid run leaves its bonuses to their own route.
        /// </summary>
        public JsonNode Commission(JsonObject commission, bool withBonuses)
        {
            var bonuses = Bonuses(commission).ToArray();
            return new JsonObject
            {
                ["CustomerID"] = (int)commission["CustomerID"],
                ["CommissionRunID"] = (int)commission["CommissionRunID"],
                ["CurrencyCode"] = (string)commission["CurrencyCode"],
                ["Period"] = commission["Period"].DeepClone(),
                ["PaidRank"] = RankReply(Rank((int)commission["PaidRankID"])),
                ["Total"] = bonuses.Sum(b => (decimal)b["Amount"]),
                ["Bonuses"] = withBonuses ? new JsonArray(bonuses) : null
            };
        }

        /// <summary>
        /// An order with its lines priced: each line's total and volumes from its price and volume
        /// each times its quantity, the order's totals from its lines, shipping and tax.
        /// </summary>
        public JsonNode Priced(JsonObject order, string recipient)
        {
            var priced = order.DeepClone().AsObject();
            var currency = (string)order["CurrencyCode"];
            decimal subTotal = 0, volume = 0, commissionable = 0;
            foreach (var line in priced["Details"].AsArray().OfType<JsonObject>())
            {
                var quantity = (decimal)line["Quantity"];
                line["PriceTotal"] = (decimal)line["PriceEach"] * quantity;
                line["BusinessVolume"] = (decimal)line["BusinessVolumeEach"] * quantity;
                line["CommissionableVolume"] = (decimal)line["CommissionableVolumeEach"] * quantity;
                line["CurrencyCode"] = currency;
                subTotal += (decimal)line["PriceTotal"];
                volume += (decimal)line["BusinessVolume"];
                commissionable += (decimal)line["CommissionableVolume"];
            }
            priced["SubTotal"] = subTotal;
            priced["BusinessVolumeTotal"] = volume;
            priced["CommissionableVolumeTotal"] = commissionable;
            priced["Total"] = subTotal + (decimal)order["ShippingTotal"] + (decimal)order["TaxTotal"];
            priced[recipient] ??= new JsonObject();
            return priced;
        }

        /// <summary>
        /// The media files, only those of one status when a status is given.
        /// </summary>
        public IEnumerable<JsonObject> Files(string mediaStatusID) =>
            All("MediaFiles").Where(f => string.IsNullOrEmpty(mediaStatusID) || ((int)f["MediaStatusID"]).ToString() == mediaStatusID);
    }
}
