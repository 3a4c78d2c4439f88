using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Web
{

    /// <summary>
    /// Provides an audio or video player as a web control.
    /// </summary>
    public abstract class Media : Control, IWisejControl
    {
        private bool _showControls = true;
        private BorderStyle _borderStyle;
        private bool _loop = false;
        private bool _autoPlay = false;
        private bool _muted = false;
        private string _sourceURL = null;
        private double _volume = 0.50;
        private double _currentTime = 0;

        /// <summary>
        /// Fires when the <see cref="BackgroundImage"/> property changes.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageChanged
        {
            add { base.BackgroundImageChanged += value; }
            remove { base.BackgroundImageChanged -= value; }
        }

        /// <summary>
        /// Fires when the <see cref="BackgroundImageLayout"/> property changes.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageLayoutChanged
        {
            add { base.BackgroundImageLayoutChanged += value; }
            remove { base.BackgroundImageLayoutChanged -= value; }
        }

        /// <summary>
        /// Fires when the <see cref="ForeColor"/> property changes.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler ForeColorChanged
        {
            add { base.ForeColorChanged += value; }
            remove { base.ForeColorChanged -= value; }
        }

        /// <summary>
        /// Fires when the control is painted.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event PaintEventHandler Paint
        {
            add { base.Paint += value; }
            remove { base.Paint -= value; }
        }

        /// <summary>
        /// Fires when the <see cref="Text"/> property changes.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler TextChanged
        {
            add { base.TextChanged += value; }
            remove { base.TextChanged -= value; }
        }

        /// <summary>
        /// Fires when the <see cref="Volume"/> property changes.
        /// </summary>
        public event EventHandler VolumeChanged
        {
            add { AddHandler("VolumeChanged", value); }
            remove { RemoveHandler("VolumeChanged", value); }
        }

        /// <summary>
        /// Fires when the <see cref="CurrentTime"/> property changes.
        /// </summary>
        public event EventHandler CurrentTimeChanged
        {
            add { AddHandler("CurrentTimeChanged", value); }
            remove { RemoveHandler("CurrentTimeChanged", value); }
        }

        /// <summary>
        /// Fires when the Pause() method is called or the media pauses because it is stalled, waiting for further data, or has reached the end of the media resource.
        /// </summary>
        public event EventHandler Paused
        {
            add { AddHandler("Paused", value); }
            remove { RemoveHandler("Paused", value); }
        }

        /// <summary>
        /// Fires when the media stops playing because it has no more data to return.
        /// </summary>
        public event EventHandler Ended
        {
            add { AddHandler("Ended", value); }
            remove { RemoveHandler("Ended", value); }
        }

        /// <summary>
        /// Fires when the media begins playing.
        /// </summary>
        public event EventHandler Playing
        {
            add { AddHandler("Playing", value); }
            remove { RemoveHandler("Playing", value); }
        }

        /// <summary>
        /// Fires when the media is ready to start playing, but isn't due to some temporary condition such as buffering.
        /// </summary>
        public event EventHandler Waiting
        {
            add { AddHandler("Waiting", value); }
            remove { RemoveHandler("Waiting", value); }
        }

        /// <summary>
        /// Fires when an error occurs.
        /// </summary>
        public event EventHandler Error
        {
            add { AddHandler("Error", value); }
            remove { RemoveHandler("Error", value); }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the text associated with the control.
        /// </summary>
        /// <returns>The text associated with this control.
        /// </returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Bindable(false)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        /// <summary>
        /// <para>Gets or sets the foreground color of the control.</para>
        /// </summary>
        /// <value type="Color">
        /// <para>The <see cref="T:System.Drawing.Color"></see> value of the control.</para>
        /// </value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the background image displayed in the control.
        /// </summary>
        /// <value>An <see cref="T:System.Drawing.Image"></see> that represents the image to display in the background
        /// of the control. This property can be set to the value <c>null</c>.
        /// </value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        /// <summary>
        /// Gets or sets the source of the background image to display on the control.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string BackgroundImageSource
        {
            get { return base.BackgroundImageSource; }
            set { base.BackgroundImageSource = value; }
        }

        /// <summary>
        /// Gets or sets the background image layout used for the control.
        /// </summary>
        /// <value type="ImageLayout"> One of the <see cref="ImageLayout"/> values.</value>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the player should show the time and volume controls.
        /// </summary>
        [DefaultValue(true)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoShowControlsDescr))]
        public bool ShowControls
        {
            get { return _showControls; }
            set
            {
                if (_showControls != value)
                {
                    _showControls = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the border style of the player. Supports Border and None.
        /// </summary>
        [DefaultValue(BorderStyle.None)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.VideoBorderStyleDescr))]
        public virtual BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    // Refresh is called before OnStyleChanged, so the new border is already
                    // scheduled for rendering when style listeners run.
                    Refresh();
                    OnStyleChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the video file should play once or continuously.
        /// </summary>
        [DefaultValue(false)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoLoopDescr))]
        public bool Loop
        {
            get { return _loop; }
            set
            {
                if (_loop != value)
                {
                    _loop = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the video file should automatically play or not.
        /// </summary>
        [DefaultValue(false)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoAutoPlayDescr))]
        public bool AutoPlay
        {
            get { return _autoPlay; }
            // Unlike the other settings, this setter does not call Update. A new value reaches the
            // client only when the control is next rendered.
            set { _autoPlay = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the media is muted or not.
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
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the url of the media file to play.
        /// </summary>
        [DefaultValue(null)]
        [DesignerActionList]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.MediaSourceURLDescr))]
        public string SourceURL
        {
            get { return _sourceURL; }
            set
            {
                // An empty string is stored as null, so "" and null count as the same source and
                // switching between them does not trigger an update.
                if (value == string.Empty)
                    value = null;

                // Only a real change schedules an Update, which avoids a redundant render when the
                // same URL is assigned again.
                if (_sourceURL != value)
                {
                    _sourceURL = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current volume from 0 to 1 where 1 is maximum and 0 is minimum.
        /// </summary>
        [DefaultValue(0.5f)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoVolumeDescr))]
        public double Volume
        {
            get { return _volume; }
            set
            {
                // Exact double comparison. Any difference, however small, triggers Update and
                // raises VolumeChanged. The setter does not clamp, so the caller must keep the
                // value within the 0 to 1 range given in the summary.
                if (_volume != value)
                {
                    _volume = value;
                    this.Update();
                    OnVolumeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the current play position of the video file.
        /// </summary>
        [DefaultValue(0.0)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.VideoCurrentTimeDescr))]
        public double CurrentTime
        {
            get { return _currentTime; }
            set
            {
                // As with Volume, an update is sent and CurrentTimeChanged is raised only on a
                // change. Assigning the current position again has no effect.
                if (_currentTime != value)
                {
                    _currentTime = value;
                    this.Update();
                    OnCurrentTimeChanged(EventArgs.Empty);
                }
            }
        }

        #endregion

        /// <summary>
        /// Fires the <see cref="VolumeChanged"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnVolumeChanged(EventArgs e)
        {
            // Handlers are stored by event name through AddHandler, so this lookup key must match
            // the string used in the event accessors.
            var eh = Events[nameof(VolumeChanged)] as EventHandler;
            eh?.Invoke(this, e);
        }

        /// <summary>
        /// Fires the <see cref="CurrentTimeChanged"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnCurrentTimeChanged(EventArgs e)
        {
            var eh = Events[nameof(CurrentTimeChanged)] as EventHandler;
            eh?.Invoke(this, e);
        }

        /// <summary>
        /// Fires the <see cref="Paused"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnPaused(EventArgs e)
        {
            var eh = Events[nameof(Paused)] as EventHandler;
            eh?.Invoke(this, e);
        }

        /// <summary>
        /// Fires the <see cref="Ended"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnEnded(EventArgs e)
        {
            var eh = Events[nameof(Ended)] as EventHandler;
            eh?.Invoke(this, e);
        }

        /// <summary>
        /// Fires the <see cref="Playing"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnPlaying(EventArgs e)
        {
            var eh = Events[nameof(Playing)] as EventHandler;
            eh?.Invoke(this, e);
        }

        /// <summary>
        /// Fires the <see cref="Waiting"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnWaiting(EventArgs e)
        {
            var eh = Events[nameof(Waiting)] as EventHandler;
            eh?.Invoke(this, e);
        }

        /// <summary>
        /// Fires the <see cref="Error"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual void OnError(EventArgs e)
        {
            var eh = Events[nameof(Error)] as EventHandler;
            eh?.Invoke(this, e);
        }

        #region Methods

        /// <summary>
        /// Begin playback of the media.
        /// </summary>
        public void Play()
        {
            // Calls the client-side play function. The server-side state does not change until the
            // browser reports back through its events.
            this.Call("play");
        }

        /// <summary>
        /// Pauses playback of the media.
        /// </summary>
        public void Pause()
        {
            // Calls the client-side pause function. The Paused event comes from the browser, not
            // from this call.
            this.Call("pause");
        }
        #endregion

        /// <summary>
        /// Applies a volume reported by the browser. It writes the field and the pending
        /// configuration rather than calling Update, because the client already holds this value.
        /// It raises VolumeChanged only when the value differs, so an echo of the current volume
        /// fires nothing.
        /// </summary>
        private void ProcessVolumeWebUpdate(double value)
        {
            if (_volume != value)
            {
                _volume = value;
                // Configuration can be null, for example before the control has been rendered. The
                // field alone then carries the value into the next OnWebRender.
                var config = (this as IWisejComponent).Configuration;

                if (config != null)
                {
                    config.volume = _volume;
                }


                OnVolumeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Same pattern as ProcessVolumeWebUpdate, for the playback position reported by the
        /// browser. An unchanged position raises no CurrentTimeChanged.
        /// </summary>
        private void ProcessCurrentTimeWebUpdate(double value)
        {
            if (_currentTime != value)
            {
                _currentTime = value;
                var config = (this as IWisejComponent).Configuration;

                if (config != null)
                {
                    config.currentTime = _currentTime;
                }

                OnCurrentTimeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns a string that represents the current control.
        /// </summary>
        public override string ToString()
        {
            // A null SourceURL appears as an empty value after the label, because string
            // concatenation treats null as empty.
            return base.ToString() + ", SourceURL: " + this.SourceURL;
        }

        #region IWisejControl

        string IWisejControl.AppearanceKey
        {
            // Falls back to the "media" appearance when no appearance key has been set.
            get { return this.AppearanceKey ?? "media"; }
        }

        /// <summary>
        /// Notifies the component of a property update generated in the browser.
        /// </summary>
        /// <param name="state">A Json object containing the updated properties.</param>
        /// <remarks>
        /// This method will update the property values and invoke the relative PropertyChanged methods.
        /// </remarks>
        protected override void OnWebUpdate(dynamic state)
        {
            if (state.volume != null)
            {
                ProcessVolumeWebUpdate(state.volume);
            }

            if (state.currentTime != null)
            {
                ProcessCurrentTimeWebUpdate(state.currentTime);
            }

            // call the base class after the specialized
            // updates because the base will invoke the 
            // PropertyChanged events.
            base.OnWebUpdate(state);
        }

        /// <summary>
        /// Notifies the component that an event was fired client-side.
        /// It will invoke the relative methods/events.
        /// </summary>
        /// <param name="e">A <see cref="WisejEventArgs"/> containing the event parameters.</param>
        /// <remarks>
        /// This method will process the media events and invoke the relative methods;
        /// all other events are passed to the base class.
        /// </remarks>
        protected override void OnWebEvent(WisejEventArgs e)
        {
            // Each handled media event returns early, so only event types not listed here reach
            // base.OnWebEvent.
            switch (e.Type)
            {
                case "volumechanged":
                    // The event's Value parameter is passed straight in as the new volume, so the
                    // client is expected to send a number.
                    ProcessVolumeWebUpdate(e.Parameters.Value);
                    return;

                case "timeupdated":
                    ProcessCurrentTimeWebUpdate(e.Parameters.Value);
                    return;

                case "paused":
                    OnPaused(EventArgs.Empty);
                    return;

                case "ended":
                    OnEnded(EventArgs.Empty);
                    return;

                case "playing":
                    OnPlaying(EventArgs.Empty);
                    return;

                case "waiting":
                    OnWaiting(EventArgs.Empty);
                    return;

                case "error":
                    OnError(EventArgs.Empty);
                    return;
            }

            base.OnWebEvent(e);
        }

        /// <summary>
        /// Renders the properties and events to the client
        /// </summary>
        /// <param name="config">The configuration object to update.</param>  
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender(config);

            // Selects the client-side widget class. A different name would render another widget.
            config.className = "wisej.web.Media";
            config.borderStyle = this.BorderStyle;

            // In design mode only the source, position, controls and border are rendered. Playback
            // settings and event wiring are left out so the designer neither plays nor reports
            // media events.
            if (!this.DesignMode)
            {
                config.loop = this.Loop;
                config.muted = this.Muted;
                config.volume = this.Volume;
                config.autoPlay = this.AutoPlay;

                // The client sends a media event only when it is wired here, and it is wired only
                // when a server handler is attached at render time. A handler attached later takes
                // effect on the next render.
                var wiredEvents = (Wisej.Base.WiredEvents)config.wiredEvents;

                if (Events[nameof(VolumeChanged)] != null)
                    wiredEvents.Add("volumechanged(Value)");

                if (Events[nameof(CurrentTimeChanged)] != null)
                    wiredEvents.Add("timeupdated(Value)");

                if (Events[nameof(Paused)] != null)
                    wiredEvents.Add("paused");

                if (Events[nameof(Ended)] != null)
                    wiredEvents.Add("ended");

                if (Events[nameof(Playing)] != null)
                    wiredEvents.Add("playing");

                if (Events[nameof(Waiting)] != null)
                    wiredEvents.Add("waiting");

                if (Events[nameof(Error)] != null)
                    wiredEvents.Add("error");

            }

            // These are rendered in every mode, including design mode, unlike the playback
            // settings above.
            config.source = this.SourceURL;
            config.currentTime = this.CurrentTime;
            config.showControls = this.ShowControls;

        }

        #endregion
    }

}
