/*
 * Keeps a registered set of awards, records which ones the player unlocks, shows a timed on-screen
 * banner for each new unlock, and saves or loads the unlocked keys as XML per gamer tag.
 * UnlockAward adds an award to the unlocked list and to an announcement queue. Update shows the
 * head of the queue for 2.5 seconds, then drops it, and Draw fades the banner in and out over that
 * time. Initialize must run before Draw because it creates the banner background and font.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace SolleRex.Component
{
    public class AwardComponent : DrawableGameComponent
    {
        private const string AwardsFileName = "awards.lst";
        private const string StorageDeviceContainerName = "Awards";

        /// <summary>
        /// A whole announcement lasts AnnouncementLength plus one fade at each end: 2.0 + 0.25 * 2
        /// = 2.5 seconds.
        /// </summary>
        private const float AnnouncementFadeLength = 0.25f;
        private const float AnnouncementLength = 2.0f;
        /// <summary>
        /// Pixel offsets from the banner's top-left corner for the 64-pixel icon and for the line
        /// the text is vertically centered on.
        /// </summary>
        private const int IconOffsetX = 10;
        private const int IconOffsetY = 8;
        private const int TextCenterX = 160;
        private const int TextCenterY = 25;

        /// <summary>
        /// XML save record made of parallel arrays, where index i pairs a gamer tag with an award
        /// key. Count comes from the constructor argument, and loading reads only that many pairs.
        /// </summary>
        [Serializable]
        public struct AwardStorageData
        {
            public string[] GamerTags;
            public string[] Awards;
            public int Count;

            public AwardStorageData(int count)
            {
                this.GamerTags = new string[count];
                this.Awards = new string[count];
                this.Count = count;
            }
        }

        public event EventHandler<AwardUnlockedEventArgs> AwardUnlocked;

        /// <summary>
        /// showAnnouncement is true while the queue head is on screen; announcementTimer counts
        /// seconds since its banner started.
        /// </summary>
        private bool showAnnouncement;
        private float announcementTimer;
        private string gameName;

        /// <summary>
        /// Awards waiting to be announced, in unlock order; the head stays queued until its banner
        /// finishes.
        /// </summary>
        private Queue<Award> recentlyUnlocked;
        
        /// <summary>
        /// Holds only registered awards, because UnlockAward checks Awards and loading resolves
        /// keys through Awards.
        /// </summary>
        private AwardCollection unlockedAwards;

        public ContentManager Content 
        { 
			get { return Game.Content; } 
        }

        public AwardCollection Awards 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// Initialize replaces this with a 1x1 white texture, so the banner is sized at 1x1 unless
        /// a larger texture is assigned after Initialize.
        /// </summary>
        public Texture2D Background
        {
            get;
            set;
        }

        public SpriteFont Font
        {
            get;
            set;
        }

        /// <summary>
        /// When not empty, this is drawn on a new line under the award name.
        /// </summary>
        public string SubTitle
        {
            get;
            set;
        }

        public AwardComponent(Game game, string gameName)
            : base(game)
        {
            this.Awards = new AwardCollection();
            this.unlockedAwards = new AwardCollection();
            this.recentlyUnlocked = new Queue<Award>();
            this.gameName = gameName;
            // The highest DrawOrder draws this after components with a lower DrawOrder, so the
            // banner ends up on top.
            this.DrawOrder = Int32.MaxValue;
        }

        public override void Initialize()
        {
            this.Background = new Texture2D(this.Game.GraphicsDevice, 1, 1);
            this.Background.SetData(new[] { Color.White });
            this.Font = this.Content.Load<SpriteFont>("Fonts\\Default");

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (recentlyUnlocked.Count > 0)
            {
                // The first update with a queued award starts its banner at time zero, and the
                // timer advances from the next frame.
                if (!showAnnouncement)
                {
                    announcementTimer = 0.0f;
                    showAnnouncement = true;
                }
                else
                {
                    announcementTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // After 2.5 seconds the banner hides and its award leaves the queue; if more
                    // awards wait, the next update restarts the timer for the next one.
                    if (announcementTimer >= AnnouncementLength + AnnouncementFadeLength * 2)
                    {
                        showAnnouncement = false;
                        recentlyUnlocked.Dequeue();
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (showAnnouncement)
            {
                float alpha = 1.0f;
                // Alpha ramps from 0 to 1 over the first 0.25 s, holds until 2.25 s, then falls to
                // 0 by 2.5 s; at 2.375 s, alpha = 1 - (2.375 - 2.0 - 0.25) / 0.25 = 0.5.
                if (announcementTimer < AnnouncementFadeLength)
                {
                    alpha = announcementTimer / AnnouncementFadeLength;
                }
                else if (announcementTimer > AnnouncementLength + AnnouncementFadeLength)
                {
                    alpha = 1.0f - (announcementTimer - AnnouncementLength - AnnouncementFadeLength) / AnnouncementFadeLength;
                }

                Rectangle bounds = CalculateAnnouncementBounds();
                Color color = new Color(Color.White, alpha);
                Color fontColor = new Color(Color.Black, alpha);

                // showAnnouncement is only true while the shown award is still in the queue, so
                // Peek has an item here.
                string award = recentlyUnlocked.Peek().Name;
                if (!string.IsNullOrEmpty(SubTitle))
                {
                    award += Environment.NewLine + SubTitle;
                }

                this.SpriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                this.SpriteBatch.Draw(this.Background, bounds, color);
                this.SpriteBatch.Draw(recentlyUnlocked.Peek().Texture, GetIconBounds(bounds), color);
                this.SpriteBatch.DrawString(this.Font, award, GetNamePosition(bounds), fontColor);

                this.SpriteBatch.End();
            }

            base.Draw(gameTime);
        }

        public bool IsAwardUnlocked(Award award)
        {
            return unlockedAwards.Contains(award);
        }
        
        /// <summary>
        /// Looks the key up in the registered Awards and passes the result to the Award overload,
        /// which acts only on a registered award that is not yet unlocked.
        /// </summary>
        public void UnlockAward(string key)
        {
            UnlockAward(Awards[key]);
        }

        public void UnlockAward(Award award)
        {
            // A repeat unlock does nothing, so the event fires and the banner queues at most once
            // per award until loading clears the list.
            if (Awards.Contains(award) && !IsAwardUnlocked(award))
            {
                unlockedAwards.Add(award);
                recentlyUnlocked.Enqueue(award);

                if (AwardUnlocked != null)
                {
                    AwardUnlocked(this, new AwardUnlockedEventArgs(award));
                }
            }
        }

        public void SaveUnlockedAwards(StorageDevice storageDevice, string gamerTag)
        {
            // With no unlocked awards nothing is written, so a file from an earlier save stays as
            // it was.
            if (unlockedAwards.Count > 0)
            {
                AwardStorageData data = new AwardStorageData(unlockedAwards.Count);
                for (int i = 0; i < this.unlockedAwards.Count; ++i)
                {
                    // Every pair gets the same gamer tag; loading later keeps only pairs whose tag
                    // matches the tag it is given.
                    data.GamerTags[i] = gamerTag;
                    data.Awards[i] = unlockedAwards[i].Key;
                }

                // A null or disconnected device returns without saving, and the caller is not
                // told.
                if (storageDevice != null)
                {
                    if (storageDevice.IsConnected)
                    {
                        try
                        {
							using (StorageContainer container = storageDevice.OpenContainer(this.gameName))
							{
								// The file goes to container/Awards/<gamerTag>/awards.lst, and any
								// missing folder on the way is created.
								string path = Path.Combine(container.Path, StorageDeviceContainerName);
								if (!Directory.Exists(path))
								{
									Directory.CreateDirectory(path);
								}

								path = Path.Combine(path, gamerTag);
								if (!Directory.Exists(path))
								{
									Directory.CreateDirectory(path);
								}

								path = Path.Combine(path, AwardsFileName);

								// FileMode.Create truncates any existing file, so it holds only
								// the current list.
								using (FileStream stream = File.Open(path, FileMode.Create))
                                {
                                    XmlSerializer serializer = new XmlSerializer(typeof(AwardStorageData));
                                    serializer.Serialize(stream, data);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Storage and serialization errors are only written to debug output,
                            // so a failed save looks like a successful one to the caller.
                            Debug.WriteLine(e.Message);
                        }
                    }
                }
            }
        }

        public void LoadUnlockedAwards(StorageDevice storageDevice, string gamerTag)
        {
            // Cleared first, so with no device, a disconnected device or no saved file the player
            // ends up with no unlocked awards.
            this.unlockedAwards.Clear();

            if (storageDevice != null)
            {
                if (storageDevice.IsConnected)
                {
                    try
                    {
                        using (StorageContainer container = storageDevice.OpenContainer(this.gameName))
                        {
                            string path = Path.Combine(container.Path, StorageDeviceContainerName);
                            if (!Directory.Exists(path))
                            {
                                // Loading also creates the folders, using the same path layout as
                                // saving.
                                Directory.CreateDirectory(path);
                            }

                            path = Path.Combine(path, gamerTag);
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }

                            path = Path.Combine(path, AwardsFileName);

                            if (File.Exists(path))
                            {
								using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read))
                                {
                                    stream.Position = 0;

                                    XmlSerializer serializer = new XmlSerializer(typeof(AwardStorageData));
                                    AwardStorageData data = (AwardStorageData)serializer.Deserialize(stream);

                                    // Reads Count pairs and skips empty keys, pairs saved under
                                    // another gamer tag, and keys whose lookup in Awards returns
                                    // null.
                                    for (int i = 0; i < data.Count; ++i)
                                    {
                                        if (!string.IsNullOrEmpty(data.Awards[i]) && string.Equals(data.GamerTags[i], gamerTag))
                                        {
                                            Award award = this.Awards[data.Awards[i]];
                                            if (award != null)
                                            {
                                                this.unlockedAwards.Add(award);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.WriteLine(e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the text IconOffsetX + 4 pixels right of the icon and centers the name's height on
        /// the line TextCenterY below the banner top. For a banner at (100, 50) and a 20-pixel-high
        /// name: X = 110 + 64 + 10 + 4 = 188, Y = 50 + 25 - 10 = 65. Only the name is measured, so
        /// a subtitle extends below that centering.
        /// </summary>
        private Vector2 GetNamePosition(Rectangle announcementBounds)
        {
            Rectangle iconBounds = GetIconBounds(announcementBounds);
            Vector2 position = new Vector2(iconBounds.X + iconBounds.Width + IconOffsetX + 4, announcementBounds.Y + TextCenterY);
            Vector2 textSize = Font.MeasureString(recentlyUnlocked.Peek().Name);
            position.Y -= textSize.Y / 2;

            // Truncating to whole pixels keeps the text on pixel boundaries.
            return new Vector2((int)position.X, (int)position.Y);
        }

        private Rectangle GetIconBounds(Rectangle announcementBounds)
        {
            // The icon rectangle is always 64x64, and the award texture is drawn stretched to fit
            // it.
            return new Rectangle(announcementBounds.X + IconOffsetX, announcementBounds.Y + IconOffsetY, 64, 64);
        }

        /// <summary>
        /// Sizes the banner from Background and places it at the Guide's notification position, 10%
        /// of the back buffer away from the edges it is placed against. For a 1280x720 buffer, a
        /// 300x80 background and BottomRight: X = 1280 - 128 - 300 = 852, Y = 720 - 72 - 80 = 568.
        /// </summary>
        private Rectangle CalculateAnnouncementBounds()
        {
            PresentationParameters pp = this.Game.GraphicsDevice.PresentationParameters;

            int marginX = (int)(pp.BackBufferWidth * 0.1f);
            int marginY = (int)(pp.BackBufferHeight * 0.1f);

            Rectangle rectangle = new Rectangle(0, 0, Background.Width, Background.Height);

            int topY = marginY;
            int centerY = (pp.BackBufferHeight / 2) - (rectangle.Height / 2);
            int bottomY = (pp.BackBufferHeight) - marginY - rectangle.Height;
            int leftX = marginX;
            int centerX = (pp.BackBufferWidth / 2) - (rectangle.Width / 2);
            int rightX = (pp.BackBufferWidth) - marginX - rectangle.Width;

            // A value with no case leaves the banner at the top-left corner of the screen.
            switch (Guide.NotificationPosition)
            {
                case NotificationPosition.TopLeft:
                    rectangle.X = leftX;
                    rectangle.Y = topY;
                    break;

                case NotificationPosition.TopCenter:
                    rectangle.X = centerX;
                    rectangle.Y = topY;
                    break;

                case NotificationPosition.TopRight:
                    rectangle.X = rightX;
                    rectangle.Y = topY;
                    break;

                case NotificationPosition.CenterLeft:
                    rectangle.X = leftX;
                    rectangle.Y = centerY;
                    break;

                case NotificationPosition.Center:
                    rectangle.X = centerX;
                    rectangle.Y = centerY;
                    break;

                case NotificationPosition.CenterRight:
                    rectangle.X = rightX;
                    rectangle.Y = centerY;
                    break;

                case NotificationPosition.BottomLeft:
                    rectangle.X = leftX;
                    rectangle.Y = bottomY;
                    break;

                case NotificationPosition.BottomCenter:
                    rectangle.X = centerX;
                    rectangle.Y = bottomY;
                    break;

                case NotificationPosition.BottomRight:
                    rectangle.X = rightX;
                    rectangle.Y = bottomY;
                    break;
            }

            return rectangle;
        }
    }
}
