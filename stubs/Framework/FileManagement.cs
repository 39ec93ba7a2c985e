// Stand-in for the portal's file management service: uploads written to a local folder; not the maker's code.
using GALREVAN.FileManagementService.Entities;
using GALREVAN.Framework.Business;
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.FileManagementService.Business
{
    public interface IFileService
    {
        Task<FileEntity> UploadAsync(Guid appId, FileEntity fileEntity, IFormFile file, RequestUser actor);
    }

    public interface IFileValidator
    {
        Task ValidFile(IFormFile file);
    }

    public class FileService : IFileService
    {
        private readonly string _folder;
        private readonly string _requestPath;

        public FileService(string folder, string requestPath)
        {
            _folder = folder;
            _requestPath = requestPath;
        }

        public async Task<FileEntity> UploadAsync(Guid appId, FileEntity fileEntity, IFormFile file, RequestUser actor)
        {
            var name = Guid.NewGuid() + Path.GetExtension(fileEntity.FileName);
            using (var stream = File.Create(Path.Combine(_folder, name)))
            {
                await file.CopyToAsync(stream);
            }
            fileEntity.FileMetadataObject = new FileMetadata { AbsoluteUri = $"{_requestPath}/{name}" };
            return fileEntity;
        }
    }

    public class FileValidator : IFileValidator
    {
        public Task ValidFile(IFormFile file)
            => file.Length > 0 ? Task.CompletedTask : throw new ArgumentException("FileEmpty");
    }
}

namespace GALREVAN.FileManagementService.Common
{
    public enum FileTypeEnum
    {
        IMAGE,
        OTHER
    }

    public static class FileUtils
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" };

        public static FileTypeEnum GetFileType(string fileName)
            => ImageExtensions.Contains(Path.GetExtension(fileName).ToLowerInvariant()) ? FileTypeEnum.IMAGE : FileTypeEnum.OTHER;

        public static FileEntity ConvertIFormFileToFileEntity(this IFormFile file, Guid appId, RequestUser actor)
            => new FileEntity { FileName = file.FileName };
    }
}

namespace GALREVAN.FileManagementService.Entities
{
    public class FileEntity
    {
        public string FileName { get; set; }
        public FileMetadata FileMetadataObject { get; set; }
    }

    public class FileMetadata
    {
        public string AbsoluteUri { get; set; }
    }
}
