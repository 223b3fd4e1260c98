/*
 * File helpers: text write and read in sync and async forms, directory creation, file listing, and
 * JSON load and save through Newtonsoft's default JsonSerializer rather than
 * DefaultSerializerOptions. Reading a missing file returns null or default(T) rather than
 * throwing. Read and listing errors are rethrown as lorlaVelException, carrying only the original
 * message text. The JSON helpers retry briefly on any exception and block the calling thread while
 * they wait.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace lorlaVel.Utilities
{
    public class FileUtils
    {
        public static async Task CreateTextFileAsync(string fileName, string contents)
        {
            // FileMode.Create truncates an existing file or creates a new one; disposing the
            // writer first flushes its buffer into the stream.
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                using (var writer = new StreamWriter(stream))
                {
                    await writer.WriteAsync(contents);
                }
            }
        }

        public static void CreateTextFile(string fileName, string contents)
        {
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(contents);
                }
            }
        }

        public static async Task<string> ReadFromTextFileAsync(string fileName)
        {
            string sContents = null;
            // The existence check and the open are separate steps, so a file removed in between
            // ends up in the catch.
            if (File.Exists(fileName) == false) return sContents;

            try
            {
                using (var reader = File.OpenText(fileName))
                {
                    sContents = await reader.ReadToEndAsync();
                }
            }
            catch (Exception ex)
            {
                throw new lorlaVelException("Unable to read text file: {0} Ex={1}", fileName, ex.Message);
            }
            return sContents;
        }

        /// <summary>
        /// Synchronous twin of ReadFromTextFileAsync, with the same null-on-missing and wrapping
        /// rules.
        /// </summary>
        public static string ReadFromTextFile(string fileName)
        {
            string sContents = null;
            if (File.Exists(fileName) == false) return sContents;

            try
            {
                using (var reader = File.OpenText(fileName))
                {
                    sContents = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw new lorlaVelException("Unable to read text file: {0} Ex={1}", fileName, ex.Message);
            }
            return sContents;
        }

        public static void MakeTree(string path)
        {
            if (!Directory.Exists(path))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// A missing base directory gives an empty list; fIncludeSubdirectories chooses between all
        /// levels and the top level only.
        /// </summary>
        public static IEnumerable<string> GetFiles(string baseDirectoryName,
            string searchPattern,
            bool fIncludeSubdirectories = true)
        {
            try
            {
                string[] fileList = null;
                if (Directory.Exists(baseDirectoryName))
                {
                    if (fIncludeSubdirectories)
                    {
                        fileList = Directory.GetFiles(baseDirectoryName,
                            searchPattern,
                            SearchOption.AllDirectories);
                    }
                    else
                    {
                        fileList = Directory.GetFiles(baseDirectoryName,
                           searchPattern,
                            SearchOption.TopDirectoryOnly);
                    }
                }
                // Returns the array itself as the enumerable.
                if (fileList != null) return fileList;
                return new List<string>();
            }
            catch (Exception ex)
            {
                throw new lorlaVelException("Unable to get log file listings for: {0} Ex={1}", baseDirectoryName, ex.Message);
            }
        }

        public static T ReadAsJson<T>(string filepath)
        {
            // Up to three attempts: after the first failure it waits 10 ms, after the second 20
            // ms, and the third failure is rethrown.
            var tryCount = 0;
            bool doRetry;
            do
            {
                doRetry = false;
                try
                {
                    if (File.Exists(filepath) == false)
                    {
                        // A missing file returns default(T) at once and is not retried.
                        return default(T);
                    }
                    using (var file = new StreamReader(filepath))
                    {
                        using (var reader = new JsonTextReader(file))
                        {
                            var serializer = new JsonSerializer();
                            return serializer.Deserialize<T>(reader);
                        }
                    }
                }
                catch (Exception ex)
                {
                    tryCount++;
                    if (tryCount > 2)
                    {
                        throw ex;
                    }
                    doRetry = true;
                    Task.Delay(10 * tryCount).Wait();
                }
            } while (doRetry);
            return default(T);
        }

        public static void SaveAsJson<T>(string filepath, T entity)
        {
            // Two attempts only: the first failure waits 10 ms and the second is rethrown.
            // StreamWriter(filepath) overwrites any existing file.
            var tryCount = 0;
            bool doRetry;
            do
            {
                doRetry = false;
                try
                {
                    using (var sw = new StreamWriter(filepath))
                    {
                        using (var writer = new JsonTextWriter(sw))
                        {
                            var serializer = new JsonSerializer();
                            serializer.Serialize(writer, entity, typeof(T));
                        }
                    }
                }
                catch (Exception ex)
                {
                    tryCount++;
                    if (tryCount > 1)
                    {
                        throw ex;
                    }
                    doRetry = true;
                    Task.Delay(10 * tryCount).Wait();
                }
            } while (doRetry);
        }
    }
}
