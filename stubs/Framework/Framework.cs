// Stand-in for the portal framework's types that the modules call; not the maker's code.
using Mapster;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.MvcModules;
using GALREVAN.Identity.Business;
using System;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Weikio.PluginFramework.Abstractions;

namespace GALREVAN.Framework.Business
{
    public class RequestUser
    {
        public Guid ApplicationId { get; set; }
        public Guid UserId { get; set; }
        public string UserName { get; set; }
        public string FullName { get; set; }
        public bool IsSuperUser { get; set; }
    }
}

namespace GALREVAN.Framework.MvcModules
{
    public class TenantSettings
    {
        public Guid RootAppId { get; set; }
    }

    public interface IPortalSettingService
    {
    }

    public class ModuleViewModel
    {
        public string Title { get; set; }
    }
}

namespace GALREVAN.Framework.Common
{
    public static class AutoMapperUtils
    {
        public static TDestination AutoMap<TSource, TDestination>(TSource source, TDestination destination)
            => source.Adapt(destination);
    }
}

namespace GALREVAN.PortalMVC.Controller
{
    public class BaseMvcController : Microsoft.AspNetCore.Mvc.Controller
    {
        private readonly TenantSettings _tenantSettings;

        public BaseMvcController(TenantSettings tenantSettings)
        {
            _tenantSettings = tenantSettings;
        }

        protected Guid GetApplicationId()
            => _tenantSettings.RootAppId;
    }
}

namespace GALREVAN.PortalModules.UserAccountInformation.Components
{
    public abstract class UserAccountInformationViewComponent : ViewComponent
    {
        protected UserAccountInformationViewComponent(IServiceProvider serviceProvider, IPluginCatalog pluginCatalog,
            IPortalSettingService portalSettingService, TenantSettings tenantSetting, IUserService userService)
        {
        }

        public abstract Task<IViewComponentResult> InvokeAsync(string moduleViewModel);

        protected Task<ModuleViewModel> Process(string moduleViewModel)
            => Task.FromResult(JsonSerializer.Deserialize<ModuleViewModel>(moduleViewModel));

        protected string GetViewPath(ModuleViewModel viewModel, string moduleFolder, string viewName)
            => $"~/Views/{moduleFolder}/{viewName}";

        protected Guid? GetUserId()
            => Guid.TryParse(UserClaimsPrincipal.FindFirstValue(ClaimTypes.NameIdentifier), out var id) ? id : null;
    }
}

namespace Weikio.PluginFramework.Abstractions
{
    /// <summary>
    /// This stub declares no members, unlike Weikio's IPluginCatalog, which defines members for
    /// initializing the catalog and getting its plugins.
    /// </summary>
    public interface IPluginCatalog
    {
    }
}
