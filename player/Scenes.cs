// The start does the engine's part: it builds the game's two scenes out of the real classes of
// src/, as the scene files would hold them, with blank placeholders for the art and the UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Build;
using Assets.Scripts.DataMigration;
using Assets.Scripts.Managers;
using Assets.Scripts.Test;
using Assets.Scripts.Views;
using Assets.Scripts.Views.Android;
using Assets.Scripts.Views.IOS;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// Scene 1 is built in code. Components are created under an inactive root and the parts the
    /// views need are added. Fill then gives every public field a value, Wire connects the UI
    /// events, and only then is the root activated.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// How many placeholders an array or list field gets, by field name; one otherwise.
        /// </summary>
        private static readonly Dictionary<string, int> Counts = new Dictionary<string, int>
        {
            { "Categories", 10 }, { "CheckMarks", 10 }, { "Headlines", 10 }, { "Messages", 10 },
            { "Difficulties", 5 }, { "AnswersTextComponents", 4 }, { "Buttons", 4 },
            { "ButtonsBackgrounds", 4 }, { "ProfileAnimators", 3 }, { "ButtonsTexts", 3 },
            { "LocalizationSprites", 3 }, { "ButtonCanvasGroups", 3 }, { "MusicOnOffSprites", 2 },
            { "SoundsOnOffSprites", 2 }, { "InputFieldGraphics", 2 }, { "ButtonElements", 3 }
        };

        /// <summary>
        /// The numbers and texts that the scene sets, by "Type.Field".
        /// </summary>
        private static readonly Dictionary<string, object> Settings = new Dictionary<string, object>
        {
            { "SplashScreenView.LifeTime", 1f }, { "ResultView.KQRunDuration", 1.5f }, { "ResultView.LifeTime", 2f },
            { "ImproveLessonResultView.LifeTime", 2f }, { "StartGameView.AnswerInfoModeLifetime", 2f },
            { "QuestionView.DelayAfterSelection", 0.5f }, { "QuestionTimer.Lifetime", 30f },
            { "QuestionTimer.LastTenseSeconds", 5f }, { "QuestionTimer.QuickAnswerSeconds", 5f },
            { "AudioManager.FadeDuration", 1f }, { "AdNetworksManager.InterstitialQuestionNumber", 5 },
            { "InAppPurchasesManager.AndroidSubscriptionId", "subscription_month" },
            { "InAppPurchasesManager.IOSSubscriptionId", "subscription.month" },
            { "RateGamePopup.HideAnimationTime", 0.3f }, { "RateGamePopup.FirstShowLessonNumber", 3 },
            { "RateGamePopup.SecondShowLessonNumber", 10 }, { "ConfirmationPopup.HideAnimationTime", 0.3f },
            { "NotificationPopup.HideAnimationTime", 0.3f }, { "KnowledgeTrainerView.IconAlpha", 0.5f },
            { "KnowledgeTrainerView.TextActiveColor", Color.white }, { "KnowledgeTrainerView.TextInactiveColor", new Color(0.5f, 0.5f, 0.5f) },
            { "OptionsView.SupprotEmail", "support@quiz.example" }, { "StartupManager.LowQualityName", "Simple" },
            { "StartupManager.MemorySize", 1024 }, { "LocalizedImages.Title", "Logo" }
        };

        /// <summary>
        /// The button that a handler is wired to, by "Type.Handler", for the tap's argument.
        /// </summary>
        public static readonly Dictionary<string, Func<string, GameObject>> Buttons = new Dictionary<string, Func<string, GameObject>>();

        /// <summary>
        /// This maps each type to the first component created of it, which Get and Make hand out.
        /// Later components of the same type, such as each LanguageButton, are only in Created.
        /// </summary>
        private static readonly Dictionary<Type, Component> SceneObjects = new Dictionary<Type, Component>();
        /// <summary>
        /// Every component made by Create, in creation order, and the list Fill walks. Placeholders
        /// are not in it, so their own fields are never filled.
        /// </summary>
        private static readonly List<Component> Created = new List<Component>();
        /// <summary>
        /// This cache is keyed by name alone. BuildMainScene doesn't clear it, so a rebuilt scene
        /// gets the same blank assets.
        /// </summary>
        private static readonly Dictionary<string, Object> BlankAssets = new Dictionary<string, Object>();

        /// <summary>
        /// This is set while scene 1 is built. Commands.IsOnCanvas uses it to decide what can be
        /// tapped.
        /// </summary>
        public static Transform Canvas { get; private set; }

        public static void Register()
        {
            // Scene 0 holds only a StaticSplashScreen. Scene 1 is built by BuildMainScene when it
            // loads.
            SceneManager.RegisterScene(0, () => new GameObject("StaticSplashScreen").AddComponent<StaticSplashScreen>());
            SceneManager.RegisterScene(1, BuildMainScene);

            // Each view is named as it comes on screen.
            MetagameEvents.ViewTransitionStarted.UnSubscribe(0);
            // The name of the view each transition starts for is printed as "== Name ==", the same
            // form used for the splash view.
            MetagameEvents.ViewTransitionStarted.Subscribe(0, a => Console.WriteLine("== " + a.Value.name + " =="));
        }

        private static void BuildMainScene()
        {
            // Clearing lets scene 1 be built again. Buttons is not cleared, but BuildParts sets
            // the same keys again.
            SceneObjects.Clear();
            Created.Clear();
            var root = new GameObject("MainScene");
            // The root stays inactive until every field is filled and wired, so the components
            // only become active once they are complete.
            root.SetActive(false);

            // Creation order is the order of Awake and Start.
            var managers = new GameObject("Managers");
            managers.transform.SetParent(root.transform);
            foreach (var type in new[]
            {
                typeof(StartupManager), typeof(GameState), typeof(ProductLinksManager), typeof(DownloadManager),
                typeof(AudioManager), typeof(AnalyticsManager), typeof(GoogleAnalyticsV4), typeof(GoogleAnalyticsManager),
                typeof(FacebookManager), typeof(Tapdaq), typeof(AdNetworksManager), typeof(SubscriptionManager),
                typeof(InAppPurchasesManager), typeof(FreeDailyLessonManager), typeof(NavigationPathManager),
                typeof(SpriteResources), typeof(PushNotificator), typeof(UserProfiles), typeof(DataMigrationManager)
            })
            {
                // Each manager gets its own object, named after its type, under Managers.
                Create(type, type.Name, managers.transform);
            }

            var canvas = new GameObject("Canvas");
            canvas.transform.SetParent(root.transform);
            Canvas = canvas.transform;
            // Every ViewBase subclass in the game's assembly is created, sorted by name so the
            // creation order stays the same from run to run.
            foreach (var type in typeof(ViewBase).Assembly.GetTypes().Where(a => a.IsSubclassOf(typeof(ViewBase))).OrderBy(a => a.Name))
            {
                var view = (ViewBase)Create(type, type.Name, canvas.transform);
                view.Content = Placeholder<Transform>("Content", view.transform).gameObject;
                // Only the splash view's Content starts visible, and the other views stay hidden
                // until they are shown.
                view.Content.SetActive(view is SplashScreenView);
                // QuestionView and StartGameView share the clip "GameMusic" and all other views
                // share "MenuMusic". Blank returns one object per name.
                view.BackgroundMusic = Blank<AudioClip>(view is QuestionView || view is StartGameView ? "GameMusic" : "MenuMusic");
            }

            foreach (var type in new[] { typeof(RateGamePopup), typeof(ConfirmationPopup), typeof(NotificationPopup) })
            {
                Create(type, type.Name, canvas.transform);
            }

            // A release build's scene holds the debug panel switched off.
            var debugPanel = Placeholder<Transform>("DebugPanel", canvas.transform);
            debugPanel.gameObject.SetActive(false);
            // DebugManager and TestDataManager sit under the inactive DebugPanel.
            Create(typeof(DebugManager), nameof(DebugManager), debugPanel);
            Create(typeof(TestDataManager), nameof(TestDataManager), debugPanel);

            // The parts are set before Fill, so Fill sees those fields as already set and skips
            // them. Fields listed in Settings are the exception.
            BuildParts(canvas.transform);
            foreach (var component in Created.ToArray())
            {
                // A view's placeholders go under its Content so they hide and show with it. Other
                // components keep their placeholders on their own object.
                Fill(component, component is ViewBase view ? view.Content.transform : component.transform);
            }

            // Wire runs after Fill because it uses the input fields, sliders and Headlines that
            // Fill creates. Its Animator loop then also covers the placeholder animators.
            Wire();
            var audio = Get<AudioManager>();
            // The clip is the shared blank "TenseSound", and the source's object starts inactive.
            audio.TenseAudioSource.clip = Blank<AudioClip>("TenseSound");
            audio.TenseAudioSource.gameObject.SetActive(false);
            root.SetActive(true);
            // These two popups are switched off only after the root is active, so they have been
            // activated once and then start hidden. RateGamePopup stays active, and Commands
            // judges it by its Content.
            Get<ConfirmationPopup>().gameObject.SetActive(false);
            Get<NotificationPopup>().gameObject.SetActive(false);
            // The splash view is visible from the start, because only its Content was made active,
            // so its name is printed here.
            Console.WriteLine("== SplashScreenView ==");
        }

        /// <summary>
        /// The smaller parts the views hold.
        /// </summary>
        private static void BuildParts(Transform canvas)
        {
            Get<AdNetworksManager>().CanvasParent = canvas;

            var questionView = Get<QuestionView>();
            questionView.QuestionTimer = Create<QuestionTimer>("QuestionTimer", questionView.Content.transform);
            // Each lambda runs at tap time, after Fill. The argument is the answer index: Counts
            // gives "Buttons" four items, so indices 0 to 3 are valid and int.Parse fails for
            // anything else.
            Buttons["QuestionView.SelectAnswer"] = a => questionView.Buttons[int.Parse(a)].gameObject;
            Buttons["StartGameView.OnStartGame"] = _ => Get<StartGameView>().StartButton;

            var profilesView = Get<ProfilesView>();
            // One LanguageButton is created for each LanguageEnum value, all inside the
            // Android-only part.
            var languageSelect = Create<LanguageSelectControl>("LanguageSelectControl", PlatformOnly("LanguageButtons", profilesView.Content.transform, RuntimePlatform.Android));
            languageSelect.LanguageButtons = Enum.GetValues(typeof(LanguageEnum)).Cast<LanguageEnum>().Select(language =>
            {
                var button = Create<LanguageButton>("LanguageButton." + language, languageSelect.transform);
                button.Language = language;
                return button;
            }).ToList();
            // The iOS-only EditMode shares its back button, input field, delete button and
            // animator with ProfilesView. These are created in Content, not under EditMode.
            var editMode = Create<ProfilesViewEditMode>("ProfilesViewEditMode", PlatformOnly("EditMode", profilesView.Content.transform, RuntimePlatform.IPhonePlayer));
            editMode.BackButton = Placeholder<Button>("BackButton", profilesView.Content.transform);
            editMode.InputField = profilesView.InputField = Placeholder<InputField>("InputField", profilesView.Content.transform);
            editMode.DeleteButton = profilesView.DeleteButton = Placeholder<Button>("DeleteButton", profilesView.Content.transform);
            editMode.ViewAnimator = profilesView.Animator = Placeholder<Animator>("Animator", profilesView.Content.transform);
            Buttons["ProfilesView.OnDeleteProfile"] = _ => profilesView.DeleteButton.gameObject;
            Buttons["ProfilesView.OnGoToOptions"] = _ => editMode.BackButton.gameObject;

            var trainer = Get<KnowledgeTrainerView>();
            // The icons are in the order CategoryUtils.GetAll returns, so "tap
            // KnowledgeTrainerView.OnCategorySelected i" checks the i-th icon.
            trainer.Icons = CategoryUtils.GetAll().Select(category =>
            {
                var icon = Placeholder<CanvasGroup>("Icon." + category, trainer.Content.transform);
                icon.gameObject.AddComponent<Button>();
                icon.gameObject.AddComponent<Image>();
                icon.gameObject.AddComponent<Animator>();
                icon.gameObject.AddComponent<KTButton>().Type = KTButtonType.ImproveKnowledge;
                return icon;
            }).ToArray();
            Buttons["KnowledgeTrainerView.OnCategorySelected"] = a => trainer.Icons[int.Parse(a)].gameObject;

            var otherGames = Get<OtherGamesView>();
            // Two items are created, each with a 64 by 64 texture as its icon.
            Get<DownloadManager>().OtherGameItems = new[] { "mathtrainer", "wordtrainer" }.Select(id =>
            {
                var item = Create<OtherGameItem>("OtherGameItem." + id, otherGames.Content.transform);
                item.Id = id;
                item.Icon = Placeholder<RawImage>("Icon", item.transform);
                item.Icon.texture = new Texture2D(64, 64);
                return item;
            }).ToArray();

            var lessonResult = Get<LessonResultView>();
            var modeControl = Create<FreeLessonsModeControl>("FreeLessonsModeControl", lessonResult.Content.transform);
            modeControl.LinkedView = lessonResult;
            // Each mode list holds one button.
            modeControl.ForFreeLessonsPassedMode = new List<GameObject> { Placeholder<Button>("OfferButton", lessonResult.Content.transform).gameObject };
            modeControl.ForStandardMode = new List<GameObject> { Placeholder<Button>("NextLessonButton", lessonResult.Content.transform).gameObject };
            lessonResult.NewHighestKQEffect = Create<AppearSFX>("NewHighestKQEffect", lessonResult.Content.transform).gameObject;
            // The new-highest effect starts hidden.
            lessonResult.NewHighestKQEffect.SetActive(false);

            var mainMenu = Get<MainMenuView>();
            var startButton = Placeholder<Button>("StartGameButton", mainMenu.Content.transform).gameObject;
            startButton.AddComponent<Image>();
            startButton.AddComponent<Animator>();
            startButton.AddComponent<KTButton>();
            Create<RippleEffect>("RippleEffect", startButton.transform);
            Buttons["MainMenuView.OnStartGame"] = _ => startButton;
            Create<LocalizedImages>("LocalizedImages", mainMenu.Content.transform);
            Create<EmptyGraphic>("EmptyGraphic", Get<GetPlayerNameView>().Content.transform);

            // The star rating and its feedback panel are there on iOS only.
            var options = Get<OptionsView>();
            var starRating = PlatformOnly("StarRating", options.Content.transform, RuntimePlatform.IPhonePlayer);
            // The five stars all gate OnStarSelected through the StarRating part itself. A star
            // tap is refused whenever that part isn't active in the hierarchy.
            options.Stars = Enumerable.Range(0, 5).Select(i => Placeholder<Transform>("Star" + i, starRating).gameObject).ToArray();
            options.FeedbackAnimator = Placeholder<Animator>("FeedbackAnimator", starRating);
            var feedback = options.FeedbackAnimator.transform;
            options.RateMessages = Enumerable.Range(0, 3).Select(i => Placeholder<Transform>("RateMessage" + i, feedback).gameObject).ToList();
            options.EmailButton = Placeholder<Button>("EmailButton", feedback).gameObject;
            options.RateButton = Placeholder<Button>("RateButton", feedback).gameObject;
            Buttons["OptionsView.OnStarSelected"] = _ => starRating.gameObject;
            Buttons["OptionsView.OnEmailCustomerServiceSelected"] = _ => options.EmailButton;
            Buttons["OptionsView.OnRateApplication"] = _ => options.RateButton;
            Buttons["OptionsView.OnNowThanksSelected"] = _ => feedback.gameObject;
            // The order of the list matters: index 0 is the main menu button and index 1 the
            // profiles button, as the two entries below use them.
            options.LockButtons = new[] { "MainMenuButton", "ProfilesButton" }.Select(a => Placeholder<Button>(a, options.Content.transform)).ToList();
            Buttons["OptionsView.OnGoToMainMenu"] = _ => options.LockButtons[0].gameObject;
            Buttons["OptionsView.OnGoToProfilesView"] = _ => options.LockButtons[1].gameObject;

            var debugPanel = Get<DebugManager>();
            debugPanel.BuildTimeStamp = ScriptableObject.CreateInstance<BuildTimeStamp>();
            // The stamp is the player assembly's last write time in UTC, in the universal sortable
            // "u" format.
            debugPanel.BuildTimeStamp.BuildDateTime = File.GetLastWriteTimeUtc(typeof(Scenes).Assembly.Location).ToString("u");
            foreach (var language in LocalizationManager.GetAllLanguages())
            {
                // One SetLanguage is created for each localization language, named "SetLanguage."
                // plus the language.
                Create<SetLanguage>("SetLanguage." + language, debugPanel.transform)._Language = language;
            }
        }

        /// <summary>
        /// The handlers that the scene's UI events call.
        /// </summary>
        private static void Wire()
        {
            var getPlayerName = Get<GetPlayerNameView>();
            getPlayerName.InputField.onValueChanged.AddListener(getPlayerName.OnInputTextValueChanged);
            // The typed text is ignored here, and ending the edit only calls OnEnter.
            // Commands.Type ends each edit.
            getPlayerName.InputField.onEndEdit.AddListener(_ => getPlayerName.OnEnter());

            var profiles = Get<ProfilesView>();
            profiles.InputField.onValueChanged.AddListener(profiles.OnInputTextValueChanged);
            profiles.InputField.onEndEdit.AddListener(_ => profiles.OnInputTextEnter());

            var trainer = Get<KnowledgeTrainerView>();
            foreach (var category in CategoryUtils.GetAll())
            {
                // Fill made ten Headlines (see Counts), so the int value of each category has to
                // stay below ten.
                trainer.Headlines[(int)category].gameObject.AddComponent<Localize>().SetTerm(LocTerms.GetTerm(category));
            }

            var options = Get<OptionsView>();
            options.MusicSlider.onValueChanged.AddListener(options.OnMusicVolumeChanged);
            options.SoundsSlider.onValueChanged.AddListener(options.OnSoundsVolumeChanged);

            // Every Animator, placeholders included, gets the states In, Out and Hide. Out and
            // Hide share one StateEvents object.
            foreach (var animator in PlayerLoop.FindObjectsOfType<Animator>())
            {
                var stateIn = ScriptableObject.CreateInstance<StateEvents>();
                stateIn.Name = "In";
                var stateOut = ScriptableObject.CreateInstance<StateEvents>();
                stateOut.Name = "Out";
                animator.AddState("In", stateIn);
                animator.AddState("Out", stateOut);
                animator.AddState("Hide", stateOut);
            }
        }

        /// <summary>
        /// A part of the UI that is there on that platform only.
        /// </summary>
        private static Transform PlatformOnly(string name, Transform parent, RuntimePlatform platform)
        {
            var part = Create<PlatformDependUI>(name, parent);
            // The part is listed for that single platform.
            part.Platforms = new List<RuntimePlatform> { platform };
            return part.transform;
        }

        public static T Get<T>() where T : Component
        {
            // This returns the first component created of that type and throws
            // KeyNotFoundException if none was created in this build.
            return (T)SceneObjects[typeof(T)];
        }

        private static T Create<T>(string name, Transform parent) where T : Component
        {
            return (T)Create(typeof(T), name, parent);
        }

        private static Component Create(Type type, string name, Transform parent)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            var component = gameObject.AddComponent(type);
            Created.Add(component);
            // The first component of a type stays the one that Get and Make return.
            if (!SceneObjects.ContainsKey(type))
            {
                SceneObjects[type] = component;
            }

            return component;
        }

        private static T Placeholder<T>(string name, Transform parent) where T : Component
        {
            return (T)Placeholder(typeof(T), name, parent);
        }

        private static Component Placeholder(Type type, string name, Transform parent)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.SetParent(parent);
            if (type == typeof(Localize))
            {
                // A Localize placeholder also gets a Text.
                gameObject.AddComponent<Text>();
            }

            // For a Transform, no component is added and the new object's own transform is
            // returned.
            return typeof(Transform).IsAssignableFrom(type) ? gameObject.transform : gameObject.AddComponent(type);
        }

        /// <summary>
        /// One blank asset for each name, as the project holds one file for each.
        /// </summary>
        private static T Blank<T>(string name) where T : Object, new()
        {
            // Two calls with the same name return the same object.
            if (!BlankAssets.TryGetValue(name, out var asset))
            {
                BlankAssets[name] = asset = new T { name = name };
            }

            return (T)asset;
        }

        /// <summary>
        /// Fills each reference that is still empty: scene objects by type, assets, numbers from
        /// the settings, and a placeholder named after the field for each UI part.
        /// </summary>
        private static void Fill(Component component, Transform parent)
        {
            var type = component.GetType();
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Settings win even over a value that is already set. For example, every
                // QuestionTimer gets a Lifetime of 30.
                if (Settings.TryGetValue(type.Name + "." + field.Name, out var setting))
                {
                    field.SetValue(component, setting);
                }
                else if (field.GetValue(component) == null || field.FieldType.IsValueType)
                {
                    var value = Make(field.FieldType, field.Name, parent);
                    // Null means Make has no value for this field, so the field keeps the one it
                    // has.
                    if (value != null)
                    {
                        field.SetValue(component, value);
                    }
                }
            }
        }

        private static object Make(Type type, string name, Transform parent)
        {
            // A field typed as a created component gets the one shared instance.
            if (SceneObjects.TryGetValue(type, out var sceneObject))
            {
                return sceneObject;
            }

            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                // A Button[] field named "Buttons" gets four placeholders, "Buttons0" to
                // "Buttons3", and a field missing from Counts gets one. A List is built from the
                // finished array through its constructor.
                var items = Enumerable.Range(0, Counts.TryGetValue(name, out var count) ? count : 1)
                    .Select(i => Make(itemType, name + i, parent)).ToArray();
                var list = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, list, items.Length);
                return type.IsArray ? list : Activator.CreateInstance(type, list);
            }

            if (type == typeof(GameObject))
            {
                return Placeholder<Transform>(name, parent).gameObject;
            }

            if (type == typeof(Graphic))
            {
                // Graphic is abstract, so an Image stands in.
                type = typeof(Image);
            }

            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // Other abstract component types get nothing here and go on to Asset by name.
                return Placeholder(type, name, parent);
            }

            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                // Each field gets a new blank named after it, not one shared through Blank.
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }

            // Any other type is matched by field name only, and unknown names give null.
            return Asset(type, name);
        }

        /// <summary>
        /// The data assets that the scene hands over.
        /// </summary>
        private static object Asset(Type type, string name)
        {
            switch (name)
            {
                case "URP":
                    // The field named "URP" gets the UserRanksPool resource. Each rank without an
                    // Icon gets a shared blank sprite named after its Title.
                    var ranks = Resources.Load<UserRanksPool>("UserRanksPool");
                    foreach (var rank in ranks.UserRanks)
                    {
                        rank.Icon = rank.Icon ?? Blank<Sprite>(rank.Title);
                    }

                    return ranks;
                case "QuestionsPool":
                case "QuestionsPoolFrench":
                case "QuestionsPoolGerman":
                    // The field name is the resource name.
                    return Resources.Load<QuestionsPool>(name);
                case "DefaultVersion":
                    return Resources.Load<TextAsset>("knowledgetrainer_unity_localisation_version");
                case "DefaultRegionLinks":
                    return Resources.Load<TextAsset>("regionlinks");
                case "DefaultStrings":
                    // The resource is named like DownloadManager.StringsFileName without its
                    // extension.
                    return Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(DownloadManager.StringsFileName));
                default:
                    return null;
            }
        }
    }
}
