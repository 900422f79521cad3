/*
 * Uploads a local file to Amazon S3 under a given key, into the bucket named in app settings, and
 * reports the result as a bool instead of throwing. UploadToS3 logs the attempt, gets a client
 * from CreateS3Client and passes the file to TransferUtility. Any exception is logged and turned
 * into false.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Transfer;
using RenveDex.Managers;
using System;
using System.Net;

namespace RenveDex.Helpers
{
    class AWSHelper
    {
        /// <summary>
        /// Read once, when the type is initialized, so a settings change after that is not seen by
        /// later uploads.
        /// </summary>
        private static string existingBucketName = ConfigManager.AppSettings.AWSBucketName;

        public static bool UploadToS3(string keyName, string filePath)
        {
            try
            {
                LogManager.Instance.LogInfo("About to uploaded to S3: " + keyName);

                // A new client and transfer utility are built for each upload, so the proxy state
                // is checked again on every call.
                var transferUtility = new TransferUtility(CreateS3Client());
                transferUtility.Upload(
                    filePath,
                    existingBucketName, keyName);

                LogManager.Instance.LogInfo("Dump uploaded to S3: " + keyName);
                return true;
            }
            catch (Exception e)
            {
                LogManager.Instance.LogError("******Encountered an exception while uploading crash to S3*******");
                LogManager.Instance.LogError(e.Message + e.InnerException ?? string.Empty);
                return false;
            }
        }

        private static AmazonS3Client CreateS3Client()
        {
            // With proxy credentials available, the client is built from a config that carries
            // them; otherwise a plain client is used. Both paths use the US East 1 region.
            if (ProxyHelper.ProxyAuthAvailable())
            {
                var config = new AmazonS3Config();
                config.RegionEndpoint = RegionEndpoint.USEast1;
                config.ProxyCredentials = new NetworkCredential(ProxyHelper.ProxyUserName, ProxyHelper.ProxyPassword);
                return new AmazonS3Client(config);
            }
            else
            {
                return new AmazonS3Client(RegionEndpoint.USEast1);
            }
        }
    }

}
