/*
 * Drives the portal end to end through WebApplicationFactory, naming the reader with a userId
 * cookie that the portal's middleware turns into a NameIdentifier claim only for a configured
 * user. Tests read the account page as decoded HTML, or post a multipart update form and take the
 * redirect's Location, which the error cases then load to find the message. The class fixture
 * shares one host, and its user store is an in-memory singleton, so an update made by one test
 * stays visible to later requests in the class.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace GALREVAN.OPACModules.Tests
{
    public class PortalTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private const string AccountPage = "/ca-nhan/thong-tin-tai-khoan.html";
        private const string An = "11111111-1111-1111-1111-111111111111";
        private const string Binh = "22222222-2222-2222-2222-222222222222";
        /// <summary>
        /// Bytes sent as the avatar upload; the update test compares them with the file the portal
        /// then serves.
        /// </summary>
        private static readonly byte[] Png = { 137, 80, 78, 71 };
        private readonly WebApplicationFactory<Program> _factory;

        public PortalTests(WebApplicationFactory<Program> factory)
        {
            _factory = factory;
        }

        private HttpClient Client(string userId)
        {
            // Redirects are not followed, so Post can read Location; a response without that
            // header makes Post throw.
            var client = _factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            // A value that is not the Guid of a configured user, such as "visitor", leaves the
            // request unauthenticated.
            client.DefaultRequestHeaders.Add("Cookie", "userId=" + userId);
            return client;
        }

        private async Task<string> Page(string userId, string url = AccountPage)
        {
            // Decoding lets assertions use literal Vietnamese text, since Razor's default encoder
            // writes non-ASCII characters as entities.
            return WebUtility.HtmlDecode(await Client(userId).GetStringAsync(url));
        }

        private async Task<string> Post(string userId, string email, string fileName, string birthdate = "01/02/2003")
        {
            // The form always names Binh in UserId while the cookie varies, yet the update test
            // expects An's page to change, so it relies on the signed-in reader choosing the
            // account.
            var form = new MultipartFormDataContent
            {
                { new StringContent(Binh), "UserId" },
                { new StringContent("Nguyễn Văn Mới"), "Name" },
                { new StringContent(email), "Email" },
                { new StringContent(birthdate), "Birthdate" },
                { new StringContent("/?saved=1"), "returnUrl" },
                { new ByteArrayContent(Png), "AvatarFile", fileName }
            };
            var response = await Client(userId).PostAsync("/LibraryAccountInformation/UpdateLibraryAccountInfo", form);
            return response.Headers.Location.OriginalString;
        }

        [Fact]
        public async Task AccountPageShowsSignedInReaderAndNoFormToVisitor()
        {
            // The error query is the percent-encoded form of the "Lỗi" that must appear inside a
            // paragraph.
            var page = await Page(Binh, AccountPage + "?error=L%E1%BB%97i");
            Assert.Contains("Trần Thị Bình", page);
            Assert.Contains("20/05/1990", page);
            Assert.Contains("Giảng viên", page);
            Assert.Contains("Khoa Công nghệ thông tin", page);
            Assert.Contains("Thư viện Trung tâm", page);
            Assert.Contains("<p>Lỗi</p>", page);
            Assert.DoesNotContain("<form", await Page("visitor"));
        }

        [Fact]
        public async Task UpdateSavesDetailsAndAvatarThenRedirectsToReturnUrl()
        {
            // The upper-case extension still has to be accepted as an image.
            Assert.Equal("/?saved=1", await Post(An, "an.new@example.com", "an.PNG"));
            // Empty email with an ISO birthdate must fail, and the checks below show it left the
            // first update's email and 01/02/2003 birthdate in place.
            Assert.Contains("error=", await Post(An, "", "a.png", "2003-02-01"));
            var page = await Page(An);
            Assert.Contains("Nguyễn Văn Mới", page);
            Assert.Contains("an.new@example.com", page);
            Assert.Contains("01/02/2003", page);
            // Takes the first src attribute on the page as the avatar URL.
            Assert.Equal(Png, await Client(An).GetByteArrayAsync(Regex.Match(page, "src=\"([^\"]+)\"").Groups[1].Value));
        }

        [Theory]
        [InlineData(An, "binh@example.com", "a.png", "Địa chỉ email này đã được sử dụng")]
        [InlineData("99999999-9999-9999-9999-999999999999", "x@example.com", "a.png", "Hệ thống không tìm thấy tài khoản này")]
        [InlineData(An, "", "a.txt", "Lỗi không xác định")]
        public async Task UpdateErrorsComeBackOnTheAccountPage(string userId, string email, string fileName, string message)
        {
            // The error page is always loaded as An, even when the post came from an unknown user,
            // whose cookie leaves it unauthenticated.
            Assert.Contains($"<p>{message}</p>", await Page(An, await Post(userId, email, fileName)));
        }
    }
}
