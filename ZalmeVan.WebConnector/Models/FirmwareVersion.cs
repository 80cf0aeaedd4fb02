/*
 * The record FirmwareVersionsService returns, as a single item from GetCurrent or as a list from
 * GetAll; ReleaseDate is not nullable, so if it is absent from the JSON it reads as
 * DateTime.MinValue.
 */
using System;

namespace ZalmeVan.WebConnector.Models
{
    public class FirmwareVersion
    {
        public int FirmwareVersionId { get; set; }
        public string VersionName { get; set; }
        public string DownloadUrl { get; set; }
        public bool CurrentVersion { get; set; }
        public string DefaultPackageUrl { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string ReleaseType { get; set; }
        public string Changelog { get; set; }

    }
}
