// Stand-in for the portal that hosts the modules: registers the framework stand-ins and signs a reader in by the cookie userId.
using GALREVAN.BaseCategory.Business;
using GALREVAN.BaseContact.Business.ResPartners;
using GALREVAN.BaseService.Entities;
using GALREVAN.FileManagementService.Business;
using GALREVAN.Framework.MvcModules;
using GALREVAN.Identity.Business;
using GALREVAN.Identity.Models.UserModels;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using Weikio.PluginFramework.Abstractions;

var builder = WebApplication.CreateBuilder(args);
var users = builder.Configuration.GetSection("Users").Get<List<UserModel>>();
var none = new NoService();
const string uploadPath = "/uploads";
var uploads = Directory.CreateDirectory(Path.Combine(builder.Environment.ContentRootPath, "uploads")).FullName;
builder.Services.AddControllersWithViews();
builder.Services.AddRazorPages();
builder.Services.AddSingleton(builder.Configuration.GetSection("TenantSettings").Get<TenantSettings>());
builder.Services.AddSingleton<IUserService>(new UserService(users));
builder.Services.AddSingleton<IResPartnerService>(
    new ResPartnerService(builder.Configuration.GetSection("ResPartners").Get<List<ResPartnerEntity>>()));
builder.Services.AddSingleton<IFileService>(new FileService(uploads, uploadPath));
builder.Services.AddSingleton<IFileValidator, FileValidator>();
builder.Services.AddSingleton<IPortalSettingService>(none);
builder.Services.AddSingleton<IBaseCategoryService>(none);
builder.Services.AddSingleton<IPluginCatalog>(none);

var app = builder.Build();
app.Use((context, next) =>
{
    if (Guid.TryParse(context.Request.Cookies["userId"], out var id) && users.Any(u => u.Id == id))
        context.User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, id.ToString()) }, "cookie"));
    return next();
});
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(uploads), RequestPath = uploadPath });
app.MapRazorPages();
app.MapControllerRoute("default", "{controller}/{action}");
app.Run();

class NoService : IPortalSettingService, IBaseCategoryService, IPluginCatalog
{
}
