using System;
using System.ComponentModel;
using System.Drawing;

using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{
    /// <summary>
    /// The base class for display media (Audio and Video) elements.
    /// </summary>
    [ApiCategory("Media")]
    public abstract class Media : Control, IWisejControl
    {
        #region Members

        bool _showControls = true;
        BorderStyle _borderStyle;
        bool _loop;
        bool _autoPlay;
        bool _muted;
        /// <summary>
        /// Default of 0.5 matches the DefaultValue on Volume; changing one without the other makes
        /// the designer serialize or reset the wrong value.
        /// </summary>
        double _volume = 0.5f;
        string _sourceURL;
        double _currentTime = 0f;

        #endregion

        #region Properties

        /// <summary>
        /// Hide unrelated properties. Text, ForeColor, BackgroundImage.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Bindable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// Hide unrelated properties. Text, ForeColor, BackgroundImage.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// Hide unrelated properties. Text, ForeColor, BackgroundImage.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        /// <summary>
        /// Hide unrelated properties. Text, ForeColor, BackgroundImage.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string BackgroundImageSource
        {
            get { return base.BackgroundImageSource; }
            set { base.BackgroundImageSource = value; }
        }

        /// <summary>
        /// Hide unrelated properties. Text, ForeColor, BackgroundImage.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }

        /// <summary>
        /// Gets or sets the border style.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.VideoBorderStyleDescr))]
        [DesignerActionList]
        public virtual BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;

                    // Refresh redraws the control with the new border; the style change event then
                    // lets dependents react to the new appearance.
                    Refresh();

                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the controls should be visible.
        /// </summary>
        [DefaultValue(true)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoShowControlsDescr))]
        [DesignerActionList]
        public bool ShowControls
        {
            get { return _showControls; }
            set
            {
                if (_showControls != value)
                {
                    _showControls = value;

                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the audio should be looped.
        /// </summary>
        [DefaultValue(false)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoLoopDescr))]
        [DesignerActionList]
        public bool Loop
        {
            get { return _loop; }
            set
            {
                if (_loop != value)
                {
                    _loop = value;

                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the audio should start automatically.
        /// </summary>
        [DefaultValue(false)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoAutoPlayDescr))]
        [DesignerActionList]
        public bool AutoPlay
        {
            get { return _autoPlay; }
            // No Update call, so a change reaches the browser only on the next full render.
            set { _autoPlay = value; }
        }

        /// <summary>
        /// Gets or sets whether the audio is muted.
        /// </summary>
        [DefaultValue(false)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoMutedDescr))]
        public bool Muted
        {
            get { return _muted; }
            set
            {
                if (_muted != value)
                {
                    _muted = value;

                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the URL to the audio file.
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.MediaSourceURLDescr))]
        [DesignerActionList]
        public string SourceURL
        {
            get { return _sourceURL; }
            set
            {
                // An empty string is stored as null so "" and null count as the same "no source"
                // and switching between them does not trigger an update.
                if (value == String.Empty)
                    value = null;

                if (_sourceURL != value)
                {
                    _sourceURL = value;

                    Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the volume of the audio.
        /// </summary>
        [DefaultValue(0.5f)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoVolumeDescr))]
        public double Volume
        {
            get { return _volume; }
            set
            {
                if (_volume != value)
                {
                    _volume = value;

                    // Only the volume member is re-sent rather than the whole control, so changing
                    // the volume does not re-render the element or restart playback.
                    Update("volume");

                    OnVolumeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current time of the audio.
        /// </summary>
        [DefaultValue(0d)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoCurrentTimeDescr))]
        public double CurrentTime
        {
            get { return _currentTime; }
            set
            {
                if (_currentTime != value)
                {
                    _currentTime = value;

                    // Only currentTime is sent, which seeks the playing media without rebuilding
                    // it. CurrentTimeChanged also fires here for a change made from code, not only
                    // for browser reports.
                    Update("currentTime");

                    OnCurrentTimeChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Hide the event.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageChanged
        {
            add { base.BackgroundImageChanged += value; }
            remove { base.BackgroundImageChanged -= value; }
        }

        /// <summary>
        /// Hide the event.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageLayoutChanged
        {
            add { base.BackgroundImageLayoutChanged += value; }
            remove { base.BackgroundImageLayoutChanged -= value; }
        }

        /// <summary>
        /// Hide the event.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler ForeColorChanged
        {
            add { base.ForeColorChanged += value; }
            remove { base.ForeColorChanged -= value; }
        }

        /// <summary>
        /// Hide the event.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event PaintEventHandler Paint
        {
            add { base.Paint += value; }
            remove { base.Paint -= value; }
        }

        /// <summary>
        /// Hide the event.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler TextChanged
        {
            add { base.TextChanged += value; }
            remove { base.TextChanged -= value; }
        }

        /// <summary>
        /// Occurs when the <see cref="Volume"/> value changes.
        /// </summary>
        public event EventHandler VolumeChanged
        {
            add { AddHandler(nameof(VolumeChanged), value); }
            remove { RemoveHandler(nameof(VolumeChanged), value); }
        }

        /// <summary>
        /// Occurs when the <see cref="CurrentTime"/> property value changes.
        /// </summary>
        public event EventHandler CurrentTimeChanged
        {
            add { AddHandler(nameof(CurrentTimeChanged), value); }
            remove { RemoveHandler(nameof(CurrentTimeChanged), value); }
        }

        /// <summary>
        /// Occurs when the media is paused either by user interaction or programmatically.
        /// </summary>
        public event EventHandler Paused
        {
            add { AddHandler(nameof(Paused), value); }
            remove { RemoveHandler(nameof(Paused), value); }
        }

        /// <summary>
        /// Occurs when the media has reached the end.
        /// </summary>
        public event EventHandler Ended
        {
            add { AddHandler(nameof(Ended), value); }
            remove { RemoveHandler(nameof(Ended), value); }
        }

        /// <summary>
        /// Occurs when media has started playing.
        /// </summary>
        public event EventHandler Playing
        {
            add { AddHandler(nameof(Playing), value); }
            remove { RemoveHandler(nameof(Playing), value); }
        }

        /// <summary>
        /// Occurs when media is waiting for the next frame to be downloaded.
        /// </summary>
        public event EventHandler Waiting
        {
            add { AddHandler(nameof(Waiting), value); }
            remove { RemoveHandler(nameof(Waiting), value); }
        }

        /// <summary>
        /// Occurs when media playback reports an error.
        /// </summary>
        public event EventHandler Error
        {
            add { AddHandler(nameof(Error), value); }
            remove { RemoveHandler(nameof(Error), value); }
        }

        /// <summary>
        /// Raises the <see cref="VolumeChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnVolumeChanged(EventArgs e)
        {
            ((EventHandler)Events[nameof(VolumeChanged)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="CurrentTimeChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnCurrentTimeChanged(EventArgs e)
        {
            ((EventHandler)Events[nameof(CurrentTimeChanged)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Paused"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnPaused(EventArgs e)
        {
            ((EventHandler)Events[nameof(Paused)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Ended"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnEnded(EventArgs e)
        {
            ((EventHandler)Events[nameof(Ended)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Playing"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnPlaying(EventArgs e)
        {
            ((EventHandler)Events[nameof(Playing)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Waiting"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnWaiting(EventArgs e)
        {
            ((EventHandler)Events[nameof(Waiting)])?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Error"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnError(EventArgs e)
        {
            ((EventHandler)Events[nameof(Error)])?.Invoke(this, e);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Plays the audio.
        /// </summary>
        public void Play()
        {
            // Runs the element's play method in the browser. The Playing event comes later from
            // the browser, not from this call.
            Call("play");
        }

        /// <summary>
        /// Pauses the audio.
        /// </summary>
        public void Pause()
        {
            // Runs the element's pause method in the browser; the Paused event arrives later from
            // the client.
            Call("pause");
        }

        /// <summary>
        /// Applies a volume reported by the browser. It changes the field directly instead of going
        /// through Volume so the value is not sent straight back to the client, which would echo
        /// every browser change.
        /// </summary>
        private void ProcessVolumeWebUpdate(double value)
        {
            if (_volume != value)
            {
                _volume = value;
                // A volume of exactly 0 is treated as muted and any other value as unmuted, so a
                // user raising the volume from 0 clears Muted. This overwrites a Muted value set
                // from code whenever the browser reports a new volume.
                _muted = (value == 0);

                IWisejComponent me = this;
                // Configuration holds the last state sent to the client. Writing the reported
                // values into it keeps it matched with the browser, so a later render or diff does
                // not push the old volume back. It is null until the control has been rendered.
                if (me.Configuration != null)
                {
                    me.Configuration.muted = _muted;
                    me.Configuration.volume = _volume;
                }

                // Raised only when the value actually differs, so repeated identical reports fire
                // nothing.
                OnVolumeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Applies a playback position reported by the browser without calling Update, for the same
        /// no-echo reason as the volume handler.
        /// </summary>
        private void ProcessCurrentTimeWebUpdate(double value)
        {
            if (_currentTime != value)
            {
                _currentTime = value;

                IWisejComponent me = this;
                if (me.Configuration != null)
                {
                    // Keeps the cached client state at the browser's position so a later render
                    // does not seek the media back to a stale time.
                    me.Configuration.currentTime = _currentTime;
                }

                OnCurrentTimeChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Represents this <see cref="Wisej.Web.Media"/> in String format.
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
        {
            return base.ToString() + ", SourceURL: " + this.SourceURL;
        }

        #endregion

        #region Framework interface

        /// <summary>
        /// Falls back to the shared "media" appearance when no specific key has been set.
        /// </summary>
        string IWisejControl.AppearanceKey => AppearanceKey ?? "media";

        /// <summary>
        /// Called when the client has sent us an update for the control.
        /// </summary>
        protected override void OnWebUpdate(dynamic state)
        {
            // The browser pushes volume and position through state updates as well as through
            // events; both routes share the same handlers so the compare-and-store rules stay
            // identical either way.
            if (state.volume != null)
                ProcessVolumeWebUpdate(state.volume);

            if (state.currentTime != null)
                ProcessCurrentTimeWebUpdate(state.currentTime);

            // Called after the media values are applied, so base processing sees the updated
            // volume and position.
            base.OnWebUpdate((object)state);
        }

        /// <summary>
        /// Called when the client has sent us information about an event that was raised.
        /// </summary>
        /// <param name="e">The parameters for the client side event.</param>
        protected override void OnWebEvent(WisejEventArgs e)
        {
            // Event names not handled here go to the base class so common control events still
            // work.
            switch (e.Type)
            {
                case "volumechange":
                    ProcessVolumeWebUpdate(e.Parameters.Value);
                    break;

                case "timeupdate":
                    ProcessCurrentTimeWebUpdate(e.Parameters.Value);
                    break;

                // The case label must match the name wired in OnWebRender; the client-side name is
                // "paused".
                case "paused":
                    OnPaused(EventArgs.Empty);
                    break;
                case "ended":
                    OnEnded(EventArgs.Empty);
                    break;
                case "playing":
                    OnPlaying(EventArgs.Empty);
                    break;
                case "waiting":
                    OnWaiting(EventArgs.Empty);
                    break;
                case "error":
                    OnError(EventArgs.Empty);
                    break;
                default:
                    base.OnWebEvent(e);
                    break;
            }
        }

        /// <summary>
        /// Renders the control for the client framework.
        /// </summary>
        /// <param name="config">The configuration object that will be sent to the client.</param>
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);

            // styles.
            config.className = "wisej.web.Media";
            config.borderStyle = BorderStyle;

            // In the designer, playback settings and browser events are left out so the design
            // surface shows the element without playing or reporting back; only source, time,
            // controls and border are sent.
            if (!DesignMode)
            {
                config.loop = Loop;
                config.muted = Muted;
                config.volume = Volume;
                config.autoPlay = AutoPlay;

                // Each name is a browser media event forwarded to OnWebEvent; "(Value)" asks the
                // client to include the element's value, which becomes e.Parameters.Value.
                WiredEvents events = config.wiredEvents;
                events.Add(
                    "playing",
                    "paused",
                    "ended",
                    "waiting",
                    "error",
                    "volumechange(Value)");

                // The browser fires timeupdate many times per second during playback. It is wired
                // only when a CurrentTimeChanged handler exists, so with no handler the server is
                // not flooded and CurrentTime is not updated during playback. A handler added
                // after rendering takes effect only on the next render.
                if (Events[nameof(CurrentTimeChanged)] != null)
                {
                    events.Add("timeupdate(Value)");
                }
            }

            config.source = SourceURL;
            config.currentTime = CurrentTime;
            config.showControls = ShowControls;
        }

        #endregion
    }
}
