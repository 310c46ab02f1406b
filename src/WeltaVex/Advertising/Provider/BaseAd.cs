using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using WeltaVex.Advertising.Models;

namespace WeltaVex.Advertising.Provider
{
    /// <summary>
    /// Base for all ad kinds. It holds the UI object showing the image, the click target and the
    /// last position and size. Subclasses fetch the ad and pass the downloaded image to Display.
    /// </summary>
    public abstract class BaseAd
    {
        #region Fields

        /// <summary>
        /// Ad object which is rendered to display banner.
        /// </summary>
        private Image _renderer;

        /// <summary>
        /// This event will be fired when ad's image is loaded successfully.
        /// </summary>
        public LoadedHandler Loaded;

        /// <summary>
        /// This event will be fired when error occurred.
        /// </summary>
        public ErrorHandler ErrorOccurred;

        // Button object which wrap ad object, turns ad image into a clickable one.
        private Button _button;

        #endregion

        #region Properties

        /// <summary>
        /// Name of Ad.
        /// </summary>
        protected string Name
        {
            // The renderer's GameObject name comes from Category, so ads of one category share one
            // object, found by name.
            get { return Category + "Renderer"; }
        }

        /// <summary>
        /// Ad object which is rendered to display banner.
        /// </summary>
        public GameObject AdRenderer { get; private set; }

        /// <summary>
        /// Ad provider has displayed this banner.
        /// </summary>
        public AdProvider Provider { get; set; }

        /// <summary>
        /// Placement just displayed.
        /// </summary>
        public AdPlacement Placement { get; set; }

        /// <summary>
        /// Category just displayed.
        /// </summary>
        public AdCategory Category { get; set; }

        /// <summary>
        /// URL of the image just displayed.
        /// </summary>
        public Uri Image { get; protected set; }

        /// <summary>
        /// Plain text content just displayed.
        /// </summary>
        public string PlainText { get; protected set; }

        /// <summary>
        /// URL to which banner will redirect when clicked.
        /// </summary>
        public Uri ClickUrl { get; protected set; }

        /// <summary>
        /// Impression tracking URL.
        /// </summary>
        public Uri TrackingUrl { get; protected set; }

        /// <summary>
        /// Time when request Ad.
        /// </summary>
        public DateTime RequestTime { get; protected set; }

        /// <summary>
        /// Position of the banner.
        /// </summary>
        public Vector2 Position { get; protected set; }

        /// <summary>
        /// Size of the banner.
        /// </summary>
        public Vector2 Size { get; protected set; }

        /// <summary>
        /// Gets if banner is on screen or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                if (AdRenderer == null)
                {
                    return false;
                }

                // activeSelf is true even when a parent object is inactive.
                return AdRenderer.activeSelf;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Request a ad, and save the request time.
        /// </summary>
        internal virtual void Request()
        {
            RequestTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Display ad by UnityEngine.
        /// </summary>
        /// <param name="www"></param>
        protected virtual void Display(WWW www)
        {
            // Reuses an existing renderer of the same name, so a new ad replaces the previous
            // image. A found object must already carry Image and Button components.
            AdRenderer = GameObject.Find(Name);
            if (AdRenderer == null)
            {
                AdRenderer = new GameObject(Name);
                _renderer = AdRenderer.AddComponent<Image>();
                _button = AdRenderer.AddComponent<Button>();
                _button.targetGraphic = _renderer;
                // The fullscreen ad looks up its close button among this parent's children.
                AdRenderer.transform.SetParent(AdHub.Current.transform);
            }
            else
            {
                _renderer = AdRenderer.GetComponent<Image>();
                _button = AdRenderer.GetComponent<Button>();
            }

            // Each read of www.texture makes a new texture, so it is read once; the previous ad's
            // sprite and texture are freed.
            Texture2D texture = www.texture;
            if (_renderer.sprite != null)
            {
                UnityEngine.Object.Destroy(_renderer.sprite.texture);
                UnityEngine.Object.Destroy(_renderer.sprite);
            }
            _renderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            // Clears listeners added in code so OnClick is attached once per ad, not once per
            // Display.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(OnClick);

            // Applies the stored Position and Size now that _renderer exists.
            ResizeTo();

            // The WWW is disposed here; callers must not read it after Display returns.
            www.Dispose();
        }

        public virtual void Hide()
        {
            if (AdRenderer == null)
            {
                return;
            }

            if (AdRenderer.activeSelf)
            {
                AdRenderer.SetActive(false);
            }
        }

        public virtual void Show()
        {
            if (AdRenderer == null)
            {
                return;
            }

            if (!AdRenderer.activeSelf)
            {
                AdRenderer.SetActive(true);
            }
        }

        /// <summary>
        /// Resize banner to size previously specified.
        /// </summary>
        public virtual void ResizeTo()
        {
            ResizeTo(Position, Size);
        }

        /// <summary>
        /// Move banner to specific position, keeping its size.
        /// </summary>
        /// <param name="position">Specific position</param>
        public virtual void ResizeTo(Vector2 position)
        {
            ResizeTo(position, Size);
        }

        /// <summary>
        /// Resize banner to specific size and position.
        /// </summary>
        /// <param name="position">Position of banner</param>
        /// <param name="size">Size of banner</param>
        public virtual void ResizeTo(Vector2 position, Vector2 size)
        {
            Position = position;
            Size = size;

            // Before the first Display there is no renderer. The values are only stored and get
            // applied by the next Display.
            if (_renderer != null)
            {
                var rectTrans = _renderer.GetComponent<RectTransform>();
                rectTrans.sizeDelta = Size;
                rectTrans.anchoredPosition = Position;
            }
        }

        /// <summary>
        /// Open URL of banner when users click on banner.
        /// </summary>
        public void OnClick()
        {
            // Hands the link to the platform, which opens it outside the app.
            Application.OpenURL(ClickUrl.AbsoluteUri);
        }

        public virtual void Dispose()
        {

        }
        #endregion
    }
}
