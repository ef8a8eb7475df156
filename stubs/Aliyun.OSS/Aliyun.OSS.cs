// Stand-in for the Aliyun OSS client library: a small replacement of the OSS service on this
// machine. The endpoint names a local folder, a bucket is a folder in it and a key is the path of a
// file below that, with '/'. Only the members that OSSUpdater calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string _endpoint;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            _endpoint = endpoint;
        }

        private string ObjectPath(string bucketName, string key)
        {
            return Path.Combine(_endpoint, bucketName, key);
        }

        /// <summary>
        /// A missing object throws FileNotFoundException.
        /// </summary>
        public OssObject GetObject(string bucketName, string key)
        {
            return new OssObject { Content = File.OpenRead(ObjectPath(bucketName, key)) };
        }

        public ObjectMetadata GetObjectMetadata(string bucketName, string key)
        {
            return new ObjectMetadata { ContentLength = new FileInfo(ObjectPath(bucketName, key)).Length };
        }

        /// <summary>
        /// Keys come in ordinal order: those that start with Prefix and come after Marker, at most
        /// MaxKeys of them. When more are left, IsTruncated is set and NextMarker is the last key given.
        /// </summary>
        public ObjectListing ListObjects(ListObjectsRequest listObjectsRequest)
        {
            string bucket = Path.Combine(_endpoint, listObjectsRequest.BucketName);
            string prefix = listObjectsRequest.Prefix ?? string.Empty;
            string marker = listObjectsRequest.Marker ?? string.Empty;
            List<string> keys = Directory.GetFiles(bucket, "*", SearchOption.AllDirectories)
                .Select(file => file.Substring(bucket.Length + 1).Replace(Path.DirectorySeparatorChar, '/'))
                .Where(key => key.StartsWith(prefix, StringComparison.Ordinal) && string.CompareOrdinal(key, marker) > 0)
                .OrderBy(key => key, StringComparer.Ordinal)
                .ToList();
            int maxKeys = listObjectsRequest.MaxKeys ?? 100;
            List<string> page = keys.Take(maxKeys).ToList();
            bool isTruncated = keys.Count > maxKeys;
            return new ObjectListing
            {
                ObjectSummaries = page.Select(key => new OssObjectSummary { Key = key }).ToList(),
                IsTruncated = isTruncated,
                NextMarker = isTruncated ? page[page.Count - 1] : null
            };
        }
    }

    public class ListObjectsRequest
    {
        public ListObjectsRequest(string bucketName)
        {
            BucketName = bucketName;
        }

        public string BucketName { get; }
        public string Marker { get; set; }
        public int? MaxKeys { get; set; }
        public string Prefix { get; set; }
    }

    public class ObjectListing
    {
        public IEnumerable<OssObjectSummary> ObjectSummaries { get; set; }
        public string NextMarker { get; set; }
        public bool IsTruncated { get; set; }
    }

    public class OssObjectSummary
    {
        public string Key { get; set; }
    }

    public class OssObject
    {
        public Stream Content { get; set; }
    }

    public class ObjectMetadata
    {
        public long ContentLength { get; set; }
    }
}
