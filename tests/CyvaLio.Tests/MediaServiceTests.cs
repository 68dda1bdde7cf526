/*
 * Tests the media and challenge services against a stub HTTP handler that answers every request
 * with one fixed status and body and records the URI it was asked for. Each test builds a client
 * on a base address ending in a slash, calls one service method, and then checks either the parsed
 * result or the exact URI the service built. The three cases are a successful JSON list, a tag
 * keyword full of reserved URL characters, and an error status with a body that is not JSON.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using SyraRio.Services;
using Xunit;

namespace CyvaLio.Tests
{
    public class MediaServiceTests
    {
        // Answers every request with the given status and body, and keeps the last request's URI.
        class Handler : HttpMessageHandler
        {
            readonly HttpStatusCode _status;
            readonly string _body;
            /// <summary>
            /// Overwritten on every send, so it holds only the latest request; each test makes one
            /// call and reads that call's URI.
            /// </summary>
            public Uri LastUri;

            public Handler(HttpStatusCode status, string body) { _status = status; _body = body; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                LastUri = request.RequestUri;
                return Task.FromResult(new HttpResponseMessage(_status) { Content = new StringContent(_body) });
            }
        }

        /// <summary>
        /// The trailing slash on the base address is required: HttpClient resolves relative paths
        /// against it, so "media/fileTypes" stays under "/v1/" instead of replacing the "v1"
        /// segment.
        /// </summary>
        static HttpClient Client(Handler handler) => new HttpClient(handler) { BaseAddress = new Uri("http://api.test/v1/") };

        [Fact]
        public async Task SuccessParsesTheListAndSendsTheSubcategoryAsCategoryID()
        {
            var handler = new Handler(HttpStatusCode.OK,
                "[{\"TypeID\":\"6f9619ff-8b86-d011-b42d-00cf4fc964ff\",\"TypeDescription\":\"Videos\"}]");

            var types = await new MediaService(Client(handler)).GetFileTypes("12");

            Assert.Equal("Videos", Assert.Single(types).TypeDescription);
            // The argument goes out as categoryID, and mediaStatusID is sent present but empty.
            Assert.Equal("http://api.test/v1/media/fileTypes?categoryID=12&mediaStatusID=", handler.LastUri.ToString());
        }

        [Fact]
        public async Task TagKeywordIsSentWhole()
        {
            var handler = new Handler(HttpStatusCode.OK, "[]");

            await new MediaService(Client(handler)).GetFilesByTag("tea & herbs #1+");

            // ParseQueryString decodes the query, so the keyword round-trips only if the service
            // escaped it; a bare '&' would split it, '#' would start a fragment, and '+' would
            // decode to a space.
            Assert.Equal("tea & herbs #1+", System.Web.HttpUtility.ParseQueryString(handler.LastUri.Query)["keyword"]);
        }

        [Fact]
        public async Task NonSuccessStatusGivesAnEmptyResult()
        {
            var handler = new Handler(HttpStatusCode.Unauthorized, "not json");

            // The body could not be parsed as JSON, so empty results show that both services stop
            // at the 401 status and return an empty collection rather than throwing.
            Assert.Empty(await new MediaService(Client(handler)).GetWebCategories());
            Assert.Empty(await new ChallengeService(Client(handler)).GetChallenges());
        }
    }
}
