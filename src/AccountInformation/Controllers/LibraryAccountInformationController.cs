/*
 * Handles the posted account-information form: it takes the signed-in user's id from the claims,
 * optionally validates and uploads a new avatar image, parses the birthdate, and sends the edited
 * fields to the user service. Success and failure both end in a local redirect. On failure the
 * user goes back to a fixed page, with the encoded return URL and a message in the query string.
 * The view component below reads these back as returnUrl and error.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.Business;
using GALREVAN.FileManagementService.Business;
using GALREVAN.FileManagementService.Common;
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.MvcModules;
using GALREVAN.Identity.Business;
using GALREVAN.Identity.DB.Entities;
using GALREVAN.Identity.Models.UserModels;
using GALREVAN.Identity.Entities.Enums;
using Microsoft.Extensions.Logging;
using GALREVAN.PortalMVC.Controller;
using System;
using System.Threading.Tasks;
using System.Globalization;
using System.Security.Claims;
using System.Web;

namespace GALREVAN.OPACModules.AccountInformation.Controllers
{
    public class LibraryAccountInformationController : BaseMvcController
    {
        private readonly IUserService _userService;
        private readonly IPortalSettingService _portalSettingService;
        private readonly IFileService _fileService;
        private readonly IFileValidator _fileValidator;
        private readonly ILogger<LibraryAccountInformationController> _logger;

        public LibraryAccountInformationController(IUserService userService,
            IPortalSettingService portalSettingService,
            IFileService fileService,
            IFileValidator fileValidator,
            TenantSettings tenantSetting,
            ILogger<LibraryAccountInformationController> logger)
            : base(tenantSetting)
        {
            _userService = userService;
            _portalSettingService = portalSettingService;
            _fileService = fileService;
            _fileValidator = fileValidator;
            _logger = logger;
        }

        [HttpPost]
        public async Task<IActionResult> UpdateLibraryAccountInfo(
            LibraryAccountInformation.Models.LibraryAcountDetailViewModel accountDetailModel, string returnUrl = null)
        {
            var appId = GetApplicationId();
            // This fixed path is the default return target and also the page every failure
            // redirects to.
            var accountDetailUrlPage = "/ca-nhan/thong-tin-tai-khoan.html";
            try
            {
                if (string.IsNullOrEmpty(returnUrl))
                {
                    returnUrl = Url.Content(accountDetailUrlPage);
                }

                // The id comes from the NameIdentifier claim and overwrites any posted UserId; if
                // the claim is missing or not a Guid, TryParse leaves userId as Guid.Empty and
                // that value is passed on.
                Guid.TryParse(User.FindFirstValue(ClaimTypes.NameIdentifier), out Guid userId);
                accountDetailModel.UserId = userId;

                // The actor passed to the upload and update calls combines the claim-based id with
                // the UserName and Name taken from the posted form.
                var actor = new RequestUser
                {
                     ApplicationId = appId,
                     UserId = accountDetailModel.UserId,
                     UserName = accountDetailModel.UserName,
                     FullName = accountDetailModel.Name,
                     IsSuperUser = false
                };

                if (accountDetailModel.AvatarFile != null)
                {
                    await _fileValidator.ValidFile(accountDetailModel.AvatarFile);
                    // Only files classed as images by their file name pass; anything else throws,
                    // and since that message has no case in the catch switch, the default message
                    // is shown.
                    if (FileUtils.GetFileType(accountDetailModel.AvatarFile.FileName) != FileTypeEnum.IMAGE)
                        throw new ArgumentException("UploadFileMustBeImage");
                    var fileEntity = accountDetailModel.AvatarFile.ConvertIFormFileToFileEntity(appId, actor);
                    var avatar = await _fileService.UploadAsync(appId, fileEntity, accountDetailModel.AvatarFile, actor);
                    // With no upload result, AvatarUrl keeps the posted value; with a result
                    // lacking metadata, it becomes null.
                    if (avatar is not null)
                    {
                        accountDetailModel.AvatarUrl = avatar.FileMetadataObject?.AbsoluteUri;
                    }
                }

                // The text must match dd/MM/yyyy exactly: 05/03/1990 parses to 5 March 1990, while
                // 5/3/1990 throws FormatException and lands in the catch with the default message;
                // an empty value means no birthdate.
                DateTime? birthdate = string.IsNullOrEmpty(accountDetailModel.Birthdate) ? null
                    : DateTime.ParseExact(accountDetailModel.Birthdate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None);
                var user = await _userService.UpdateAsync(appId, accountDetailModel.UserId, new UserUpdateRequestModel()
                {
                    Id = accountDetailModel.UserId,
                    AvatarUrl = accountDetailModel.AvatarUrl,
                    Name = accountDetailModel.Name,
                    Email = accountDetailModel.Email,
                    PhoneNumber = accountDetailModel.PhoneNumber,
                    UserDetail = new UserDetail()
                    {
                        Address = accountDetailModel.Address,
                        Gender = accountDetailModel.Gender,
                        Birthdate = birthdate
                    },
                    TypeObj = UserTypeEnum.DEFAULT,
                    IsActive = true
                }, actor);

                if (user is not null)
                {
                    if (string.IsNullOrEmpty(returnUrl))
                    {
                        returnUrl = "/";
                    }
                    return LocalRedirect(returnUrl);
                }
                // A null result from UpdateAsync counts as failure and sends the user back with a
                // fixed message.
                var failUrl = $"{accountDetailUrlPage}?returnUrl={HttpUtility.UrlEncode(returnUrl)}&error={HttpUtility.UrlEncode("Cập nhật thông tin thất bại")}";
                return LocalRedirect(failUrl);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "");
                // Messages are matched as exact strings, so only these four service codes get a
                // specific text; any other exception, including parse and file errors, gets the
                // last one.
                var message = ex.Message switch
                {
                    "UserNotFound" => "Hệ thống không tìm thấy tài khoản này",
                    "UsernameUsed" => "Tên người dùng này đã được sử dụng",
                    "EmailUsed" => "Địa chỉ email này đã được sử dụng",
                    "PhoneNumberUsed" => "Số điện thoại này đã được sử dụng",
                    _ => "Lỗi không xác định"
                };
                var failUrl = $"{accountDetailUrlPage}?returnUrl={HttpUtility.UrlEncode(returnUrl)}&error={HttpUtility.UrlEncode(message)}";
                return LocalRedirect(failUrl);
            }
        }
    }
}
