using Microsoft.AspNetCore.Mvc.Testing;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace GALREVAN.OPACModules.Tests
{
    public class PortalTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private const string AccountPage = "/ca-nhan/thong-tin-tai-khoan.html";
        private const string Binh = "22222222-2222-2222-2222-222222222222";
        private readonly WebApplicationFactory<Program> _factory;

        public PortalTests(WebApplicationFactory<Program> factory)
        {
            _factory = factory;
        }

        private HttpClient Client(string userId)
        {
            var client = _factory.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            client.DefaultRequestHeaders.Add("Cookie", "userId=" + userId);
            return client;
        }

        private async Task<string> Page(string userId, string url = AccountPage)
        {
            return WebUtility.HtmlDecode(await Client(userId).GetStringAsync(url));
        }

        [Fact]
        public async Task AccountPageShowsSignedInReaderAndNoFormToVisitor()
        {
            var page = await Page(Binh, AccountPage + "?error=L%E1%BB%97i");
            Assert.Contains("Trần Thị Bình", page);
            Assert.Contains("20/05/1990", page);
            Assert.Contains("Giảng viên", page);
            Assert.Contains("Khoa Công nghệ thông tin", page);
            Assert.Contains("Thư viện Trung tâm", page);
            Assert.Contains("<p>Lỗi</p>", page);
            Assert.DoesNotContain("<form", await Page("visitor"));
        }
    }
}
