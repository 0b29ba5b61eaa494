/*
 * Shows a vertical stack of news items that slide in from the left and leave when they are done.
 * Callers only queue requests; Update then, at most once per interval, either builds one queued
 * item or removes one completed item. A new item enters at the bottom and pushes every existing
 * item up by yDistance, while a removal drops the older items above it down to close the gap.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Assets.Script.UI
{
	public class NewsList : MonoBehaviour
	{
		public NewsListItem itemPrefab;

		private static NewsList _instance;
		public static NewsList Instance
		{
			get { return _instance; }
		}
		private DateTime LastModifiedTime = new DateTime();
        private float yDistance = 50f;
        private float xDistance = 350f;
		private List<NewsListItem> newsItemList = new List<NewsListItem> ();
		private List<waitAddItem> waitAddList = new List<waitAddItem> ();
		private struct waitAddItem
		{
			public NewsListType type;
			public int belongRegionId;
		}
		/// <summary>
		/// Milliseconds that Update waits after LastModifiedTime before the next add or remove.
		/// </summary>
		private float interval = 900;

		private void Awake ()
		{
			if (_instance != null) {   
				GameObject.Destroy (_instance);
			} else {
				_instance = this;	
			}
		}

		private void Update ()
		{
			if ((DateTime.Now - LastModifiedTime).TotalMilliseconds < interval) {
				return;
			}

			// Queued adds win over removals, and only one step is handled per pass.
			if (waitAddList.Count > 0) {
				AddListItem (waitAddList [0].type, waitAddList [0].belongRegionId);
				waitAddList.RemoveAt (0);
				return;
			}

			List<NewsListItem> removeList = new List<NewsListItem> ();
            foreach (var newsItem in newsItemList)
            {
                if (newsItem.IsComplete())
                {
                    removeList.Add(newsItem);
                    // Only the first completed item is taken, so removals also go one at a time.
                    break;
                }
            }

			foreach (var newsItem in removeList)
            {
                RemoveListItem(newsItem);
            }
		}

		/// <summary>
		/// Only queues the request; the item is created later in Update.
		/// </summary>
		public void AddNewsListItem (NewsListType newsType, int belongRegionId)
		{
			waitAddItem item = new waitAddItem ();
			item.type = newsType;
			item.belongRegionId = belongRegionId;
			waitAddList.Add (item);
		}
		public NewsListItem GetNewsListItem (NewsListType newsType, int belongRegionId)
		{
			foreach (var news in newsItemList) {
				if (news.newsType == newsType && news.belongRegionId == belongRegionId) {
					return news;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the newest item, which sits at the bottom at y 0, or null when the list is
		/// empty.
		/// </summary>
		public NewsListItem GetNewsListItem ()
		{
			if (newsItemList.Count > 0) {
				return newsItemList [newsItemList.Count - 1];
			}
			return null;
		}

		private void AddListItem (NewsListType newsType, int belongRegionId)
		{
			NewsListItem item = Instantiate (itemPrefab) as NewsListItem;
			item.Initialize (newsType, belongRegionId);
			item.transform.SetParent (this.transform);
			item.transform.localScale = Vector3.one;
			// Starts one item width to the left; NewsListItem.Add then slides it by 350 to x 0.
			item.transform.localPosition = new Vector3 (-xDistance, 0, 0);

			foreach (var moveItem in newsItemList) {
				MoveUp (moveItem);
			}

			newsItemList.Add (item);
			item.Add ();
			LastModifiedTime = System.DateTime.Now;
		}

		private void RemoveListItem (NewsListItem removeItem)
		{
			int itemIdx = newsItemList.IndexOf (removeItem);
			// Items before the removed one are older and sit above it, so only they move down.
			for (int i = 0; i < itemIdx; i++) {
				MoveDown (newsItemList [i]);
			}
			newsItemList.Remove (removeItem);
			removeItem.Remove ();
			// Pushing the stamp 2.1 s ahead means the next add or remove comes 3 s after this one
			// (2.1 s plus the 900 ms interval).
			LastModifiedTime = System.DateTime.Now.AddSeconds (2.1f);
		}

		private void MoveUp (NewsListItem moveUpItem)
		{
			Vector3 targetPos = moveUpItem.transform.localPosition;
			targetPos.y += yDistance;
			iTween.MoveTo (moveUpItem.gameObject, iTween.Hash ("position", targetPos, "isLocal", true, "time", 0.3f));
		}

		private void MoveDown (NewsListItem moveDownItem)
		{
			Vector3 targetPos = moveDownItem.transform.localPosition;
			targetPos.y += -yDistance;
			// The 2.7 s delay starts this slide only after the removed item, destroyed 2.5 s after
			// Remove, is gone.
			iTween.MoveTo (moveDownItem.gameObject, iTween.Hash ("position", targetPos, "isLocal", true, "time", 0.3f, "delay", 2.7f));
		}
	}
}
