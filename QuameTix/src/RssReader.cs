using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ServiceModel.Syndication;
using QuameTix.JalvirixUtils;

namespace QuameTix
{
    /// <summary>
    /// Class for reading RSS Feed located at the top-left corner.
    /// </summary>
    public static class RssReader
    {
        /// <summary>
        /// Read the RSS url and parse into a list of RssNews objects.
        /// </summary>
        /// <param name="url">URL to be parsed as a valid RSS feed.</param>
        /// <returns>Returns the list of all the RSS informations as a List of RssNews.</returns>
        public static List<RssNews> Read(string url)
        {
            List<RssNews> clsNews = new List<RssNews>();

            // GetFolderPath returns no trailing separator, so the file name is appended straight
            // onto the folder name, not placed inside it.
            string cachePath = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache) + "JalvirixRSS.xml";

            XmlSerializer xs = new XmlSerializer(clsNews.GetType());

            // Online, the feed is fetched and the cache is rewritten; offline, the last cached
            // list is returned.
            if (CommonUtils.CheckConnection(url))
            {
                Exception rssError = null;
                try
                {
                    // Get RSS feed and parse it. //We doesn't expect any empty RSS.
                    XmlReader reader = XmlReader.Create(url);
                    SyndicationFeed feed = SyndicationFeed.Load(reader);
                    reader.Close();

                    foreach (SyndicationItem item in feed.Items)
                    {
                        // save news in a list. 
                        RssNews objNews = new RssNews();

                        // An item without a summary, title or link throws here and the whole feed
                        // is dropped, leaving the list empty and the cache unchanged.
                        objNews.Description = item.Summary.Text;
                        objNews.PublicationDate = item.PublishDate.DateTime;
                        objNews.Title = item.Title.Text;
                        objNews.Link = item.Links[0].Uri.ToString();
                        clsNews.Add(objNews);
                    }
                }
                catch (Exception e)
                {
                    rssError = e;
                }

                // The cache is written only after a full parse, so a failed read never overwrites
                // the last good copy.
                if (rssError != null)
                {
                    JalvirixLog.WriteError("Unable to parse RSS url " + url, rssError);
                }
                else
                {
                    FileStream fs = null;
                    rssError = null;
                    try
                    {
                        fs = new FileStream(cachePath, FileMode.Create);
                        xs.Serialize(fs, clsNews);//Save the information on disk.
                    }
                    catch (Exception e)
                    {
                        rssError = e;
                    }


                    if (fs != null)
                    {
                        fs.Close();
                    }

                    if (rssError != null)
                    {
                        JalvirixLog.WriteError("Serializating RSS news", rssError);
                    }
                }
            }
            else
            {
                if (File.Exists(cachePath))
                {
                    FileStream fs = null;
                    try
                    {
                        fs = new FileStream(cachePath, FileMode.Open);
                        // A corrupt or unreadable cache is ignored and an empty list is returned.
                        clsNews = (List<RssNews>)xs.Deserialize(fs); //Get the last RSS news from disk.
                    }
                    catch
                    {
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }

            return clsNews;
        }
    }
}
