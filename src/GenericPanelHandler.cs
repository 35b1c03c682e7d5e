using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base of the bus panels: lamp sprites by bus key, the engine and key state, and the lamp test
    /// that runs when the key leaves -1.
    /// </summary>
    public class GenericPanelHandler : AbstractHComponent
    {
        protected const float InitialAnimationSeconds = 2f;

        protected Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();

        /// <summary>
        /// -1 means the key has not been read yet or is out.
        /// </summary>
        protected int _keyState = -1;
        protected bool _isInitialAnimation;
        private IEnumerator<float> _initialAnimation;

        public bool IsEngineRunning { get; protected set; }

        public int KeyState
        {
            get { return _keyState; }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            InitDict();
            SubscribeToBus();
            SetInitialValues();
        }

        protected virtual void InitDict()
        {
        }

        protected virtual void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
        }

        protected virtual void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
        }

        protected virtual void SetInitialValues()
        {
            ForceDisplayIndicators(false);
        }

        protected override void Close()
        {
            base.Close();
            UnsubscribeToBus();
            coroutineService.StopAllCoroutines(this);
        }

        protected void AddSprite(DataBusKey id, Image image)
        {
            AddSprite(sprites, id, image);
        }

        protected static void AddSprite<TKey>(Dictionary<TKey, List<Image>> table, TKey id, Image image)
        {
            List<Image> images;
            if (!table.TryGetValue(id, out images))
            {
                images = new List<Image>();
                table[id] = images;
            }
            images.Add(image);
        }

        protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
        {
            SetActive(sprites[dataBusObject.Id], (bool) dataBusObject.Value);
        }

        /// <summary>
        /// Each lamp shows its bus value, or the given state when its key was never written.
        /// </summary>
        protected virtual void DisplayIndicators(bool state)
        {
            ShowSprites(sprites, id => GetValue(id, state));
        }

        protected virtual void ForceDisplayIndicators(bool state)
        {
            ShowSprites(sprites, id => state);
        }

        protected void ShowSprites<TKey>(Dictionary<TKey, List<Image>> table, Func<TKey, bool> isOn)
        {
            foreach (KeyValuePair<TKey, List<Image>> pair in table)
            {
                SetActive(pair.Value, isOn(pair.Key));
            }
        }

        protected T GetValue<T>(DataBusKey id, T fallback)
        {
            DataBusObject dataBusObject;
            return databus.TryRead(id, out dataBusObject) ? (T) dataBusObject.Value : fallback;
        }

        /// <summary>
        /// The bool on the bus, false when the key was never written.
        /// </summary>
        protected bool TryRead(DataBusKey id)
        {
            return GetValue(id, false);
        }

        /// <summary>
        /// Hides by alpha only, as the helpers do.
        /// </summary>
        protected void SetActive(Image sprite, bool set)
        {
            Color color = sprite.color;
            color.a = set ? 1f : 0f;
            sprite.color = color;
        }

        protected void SetActive(IEnumerable<Image> images, bool set)
        {
            foreach (Image image in images)
            {
                SetActive(image, set);
            }
        }

        /// <summary>
        /// Leaving -1 runs the lamp test; going back to -1 cancels it and blanks every lamp.
        /// </summary>
        protected void SetKeyState(int keyState)
        {
            if (keyState == _keyState) return;
            bool wasOut = _keyState == -1;
            _keyState = keyState;
            if (wasOut)
            {
                _initialAnimation = InitialAnimation();
                coroutineService.StartCoroutine(this, _initialAnimation);
            }
            else if (keyState == -1)
            {
                coroutineService.StopCoroutine(this, _initialAnimation);
                _isInitialAnimation = false;
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Lamp test: every lamp is on for 2 s, then each shows its real state.
        /// </summary>
        private IEnumerator<float> InitialAnimation()
        {
            _isInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return CoroutineUtils.WaitForSeconds(InitialAnimationSeconds);
            _isInitialAnimation = false;
            DisplayIndicators(false);
        }

        private void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = (bool) dataBusObject.Value;
        }

        private void OnIgnitionKey(DataBusObject dataBusObject)
        {
            SetKeyState((int) dataBusObject.Value);
        }
    }
}
