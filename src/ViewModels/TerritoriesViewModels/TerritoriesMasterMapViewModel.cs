/*
 * Backs the territory master map screen. Most settings properties read and write
 * JWSchedulerDataObject.Settings directly, raise notifications for the values derived from them,
 * and then call a map hook. The hooks are Action members assigned from outside and default to
 * no-ops, so this class decides when the map must change and the code holding the map decides how.
 * Four mode flags (drawing a shape, editing a shape, editing labels, moving the hall marker) feed
 * a set of derived Is/Can properties, which RefreshMapFunctions re-announces after every change.
 * Commands import the congregation boundary from a KML file, delete it, toggle label editing and
 * save the map as a PNG; all commands except the KML import are enabled only outside demo status
 * and with edit access to territories.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ThinkGeo.Core;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace JW_Scheduler.ViewModels.TerritoriesViewModels
{
	internal class TerritoriesMasterMapViewModel : ObservableObject
	{
		#region Fields

		private bool _isMapLoading;
		private bool _showPublisherAddresses;
		private bool _isDrawingShape;
		private bool _isEditingShape;
		private bool _isAddingEditingLabels;
		private bool _isEditingKingdomHallMarker;
		private TerritoryLabel _selectedTerritoryLabel;

		#endregion

		#region Properties

		public JWSchedulerDataObject JWSchedulerDataObject { get; }
		/// <summary>
		/// These redraw and save hooks are plain Actions set by the map owner. Each starts as an
		/// empty lambda, so invoking one before it is assigned does nothing. SaveMasterMapAction
		/// receives the chosen PNG path.
		/// </summary>
		public Action CreatePageSizeBox = () => { };
		public Action AddUpdateTerritoryCategoryLayers = () => { };
		public Action ImportedOverallBoundary = () => { };
		public Action UpdateOverallBoundaryThickness = () => { };
		public Action DeleteCongregationBoundary = () => { };
		public Action CreateLabelsLayer { get; set; } = () => { };
		public Action UpdateShowKingdomHall { get; set; } = () => { };
		public Action UpdateShowPublisherAddresses { get; set; } = () => { };
		public Action<string> SaveMasterMapAction = (fileName) => { };

		/// <summary>
		/// StartMapLoading sets this true for a fixed time. A notification is raised only when the
		/// value actually changes.
		/// </summary>
		public bool IsMapLoading
		{
			get => _isMapLoading;
			set
			{
				if (_isMapLoading != value)
				{
					_isMapLoading = value;
					RaisePropertyChanged(nameof(IsMapLoading));
				}
			}
		}

		/// <summary>
		/// Changes to the contents of this collection rebuild the category layers through
		/// OnCollectionChanged. The constructor subscribes that handler to this initial instance.
		/// </summary>
		private ObservableCollection<TerritoryCategory> _selectedTerritoryCategories = new ObservableCollection<TerritoryCategory>();
		public ObservableCollection<TerritoryCategory> SelectedTerritoryCategories
		{
			get => _selectedTerritoryCategories;
			set
			{
				// ObservableCollection does not override Equals, so this is a reference
				// comparison: assigning the same instance does nothing, while assigning a new one
				// notifies.
				if(EqualityComparer<ObservableCollection<TerritoryCategory>>.Default.Equals(_selectedTerritoryCategories, value) == false)
				{
					_selectedTerritoryCategories = value;
					RaisePropertyChanged(nameof(SelectedTerritoryCategories));
				}
			}
		}
		/// <summary>
		/// Any add, remove, move or reset in the selected categories rebuilds the category layers;
		/// the event arguments are ignored.
		/// </summary>
		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			AddUpdateTerritoryCategoryLayers?.Invoke();
		}

		/// <summary>
		/// The paper size is stored as an integer index in the persisted settings. A change
		/// re-announces every property computed from it and then rebuilds the page outline box.
		/// </summary>
		public int SelectedTerritoryMasterMapPaperSizeIndex
		{
			get => JWSchedulerDataObject.Settings.MasterMapPaperSize;

			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapPaperSize != value)
				{
					JWSchedulerDataObject.Settings.MasterMapPaperSize = value;
					RaisePropertyChanged(nameof(SelectedTerritoryMasterMapPaperSizeIndex));
					RaisePropertyChanged(nameof(SelectedTerritoryMasterMapPaperSize));
					RaisePropertyChanged(nameof(PaperDescription));
					RaisePropertyChanged(nameof(SelectedPaperSizePixels));
					RaisePropertyChanged(nameof(SelectedPaperSizeWidth));
					CreatePageSizeBox?.Invoke();
				}
			}
		}
		public PaperSize SelectedTerritoryMasterMapPaperSize
		{
			get
			{
				// Finds the paper definition whose Size enum value, cast to int, equals the stored
				// index and whose quality matches the selected quality. With no match the result
				// is null, which SelectedPaperSizePixels, SelectedPaperSizeWidth and
				// CanSaveMasterMapExecute each check for.
				return (from x in UserInterface.TerritoryMasterMapPaperSizes
						where (int)x.Size == SelectedTerritoryMasterMapPaperSizeIndex
								&& x.Quality == SelectedTerritoryMasterMapQualityType
						select x).FirstOrDefault() ?? null;

			}
		}
		/// <summary>
		/// Total pixel count of the selected paper, width times height; for example, a 3000 by 2000
		/// pixel page gives 6000000. Returns 0 when no paper definition matches.
		/// </summary>
		public int SelectedPaperSizePixels
		{
			get
			{
				if (SelectedTerritoryMasterMapPaperSize == null)
				{
					return 0;
				}
				return SelectedTerritoryMasterMapPaperSize.WidthPixels * SelectedTerritoryMasterMapPaperSize.HeightPixels;
			}
		}
		/// <summary>
		/// Pixel width of the selected paper, or 0 when the size and quality combination has no
		/// definition.
		/// </summary>
		public int SelectedPaperSizeWidth
		{
			get
			{
				if (SelectedTerritoryMasterMapPaperSize == null)
				{
					return 0;
				}
				return SelectedTerritoryMasterMapPaperSize.WidthPixels;
			}
		}
		/// <summary>
		/// The orientation index is kept in settings. Changing it alters the page box and the
		/// description, but not the paper definition, which depends only on size and quality.
		/// </summary>
		public int SelectedTerritoryMasterMapPaperOrientationIndex
		{
			get => JWSchedulerDataObject.Settings.MasterMapPaperOrientation;

			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapPaperOrientation != value)
				{
					JWSchedulerDataObject.Settings.MasterMapPaperOrientation = value;
					RaisePropertyChanged(nameof(SelectedTerritoryMasterMapPaperOrientationIndex));
					RaisePropertyChanged(nameof(SelectedTerritoryMasterMapPaperOrientation));
					RaisePropertyChanged(nameof(PaperDescription));
					CreatePageSizeBox?.Invoke();
				}
			}
		}
		/// <summary>
		/// The stored index is cast to the enum as is.
		/// </summary>
		public PaperOrientations SelectedTerritoryMasterMapPaperOrientation => (PaperOrientations)SelectedTerritoryMasterMapPaperOrientationIndex;
		/// <summary>
		/// Quality changes which paper definition matches, so SelectedTerritoryMasterMapPaperSize
		/// is re-announced along with the description before the page box is rebuilt.
		/// </summary>
		public int SelectedTerritoryMasterMapQualityTypeIndex
		{
			get => JWSchedulerDataObject.Settings.MasterMapQualityType;

			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapQualityType != value)
				{
					JWSchedulerDataObject.Settings.MasterMapQualityType = value;
					RaisePropertyChanged(nameof(SelectedTerritoryMasterMapQualityTypeIndex));
					RaisePropertyChanged(nameof(SelectedTerritoryMasterMapQualityType));
					RaisePropertyChanged(nameof(SelectedTerritoryMasterMapPaperSize));
					RaisePropertyChanged(nameof(PaperDescription));
					CreatePageSizeBox?.Invoke();
				}
			}
		}
		public TerritoryMasterMapQualityTypes SelectedTerritoryMasterMapQualityType => (TerritoryMasterMapQualityTypes)SelectedTerritoryMasterMapQualityTypeIndex;
		public string PaperDescription
		{
			get
			{
				// Joins the display names for size, orientation and quality with single spaces.
				// ElementAtOrDefault returns null for an index outside its list, and null
				// concatenates as an empty string, so an out-of-range index leaves a blank part
				// instead of throwing.
				return JWSchedulerDataObject.ProgramUI.TerritoryMasterMapPaperSizes.ElementAtOrDefault(SelectedTerritoryMasterMapPaperSizeIndex) + " "
						+ JWSchedulerDataObject.ProgramUI.PaperOrientations.ElementAtOrDefault(SelectedTerritoryMasterMapPaperOrientationIndex) + " "
						+ JWSchedulerDataObject.ProgramUI.TerritoryMasterMapQualityTypes.ElementAtOrDefault(SelectedTerritoryMasterMapQualityTypeIndex);
			}
		}
		/// <summary>
		/// Thickness of the overall congregation boundary line; only that boundary is redrawn on
		/// change.
		/// </summary>
		public int OverallBoundaryThickness
		{
			get => JWSchedulerDataObject.Settings.MasterMapOverallBoundaryThickness;
			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapOverallBoundaryThickness != value)
				{
					JWSchedulerDataObject.Settings.MasterMapOverallBoundaryThickness = value;
					RaisePropertyChanged(nameof(OverallBoundaryThickness));
					UpdateOverallBoundaryThickness?.Invoke();
				}
			}
		}
		/// <summary>
		/// Territory line thickness, opacity and font size share one hook, and each change rebuilds
		/// the category layers.
		/// </summary>
		public int TerritoryBoundaryThickness
		{
			get => JWSchedulerDataObject.Settings.MasterMapTerritoryBoundaryThickness;
			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapTerritoryBoundaryThickness != value)
				{
					JWSchedulerDataObject.Settings.MasterMapTerritoryBoundaryThickness = value;
					RaisePropertyChanged(nameof(TerritoryBoundaryThickness));
					AddUpdateTerritoryCategoryLayers?.Invoke();
				}
			}
		}
		public int TerritoryBoundaryOpacity
		{
			get => JWSchedulerDataObject.Settings.MasterMapTerritoryBoundaryOpacity;
			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapTerritoryBoundaryOpacity != value)
				{
					JWSchedulerDataObject.Settings.MasterMapTerritoryBoundaryOpacity = value;
					RaisePropertyChanged(nameof(TerritoryBoundaryOpacity));
					AddUpdateTerritoryCategoryLayers?.Invoke();
				}
			}
		}
		public int TerritoryFontSize
		{
			get => JWSchedulerDataObject.Settings.MasterMapTerritoryFontSize;
			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapTerritoryFontSize != value)
				{
					JWSchedulerDataObject.Settings.MasterMapTerritoryFontSize = value;
					RaisePropertyChanged(nameof(TerritoryFontSize));
					AddUpdateTerritoryCategoryLayers?.Invoke();
				}
			}
		}
		/// <summary>
		/// The margin around the boundary affects the page outline, so the page box is rebuilt.
		/// </summary>
		public int SpaceAroundBoundary
		{
			get => JWSchedulerDataObject.Settings.MasterMapSpaceAroundBoundary;
			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapSpaceAroundBoundary != value)
				{
					JWSchedulerDataObject.Settings.MasterMapSpaceAroundBoundary = value;
					RaisePropertyChanged(nameof(SpaceAroundBoundary));
					CreatePageSizeBox?.Invoke();
				}
			}
		}
		/// <summary>
		/// Unlike the other settings, a scale change calls no hook; it only notifies bindings.
		/// </summary>
		public int MapScale
		{
			get => JWSchedulerDataObject.Settings.MasterMapMapScale;
			set
			{
				if (JWSchedulerDataObject.Settings.MasterMapMapScale != value)
				{
					JWSchedulerDataObject.Settings.MasterMapMapScale = value;
					RaisePropertyChanged(nameof(MapScale));
				}
			}
		}

		/// <summary>
		/// Backed by _showKingdomHall, which is declared further down and starts as true. This flag
		/// and ShowPublisherAddresses live only in the view model, not in Settings.
		/// </summary>
		public bool ShowKingdomHall
		{
			get => _showKingdomHall;
			set
			{
				if (_showKingdomHall != value)
				{
					_showKingdomHall = value;
					RaisePropertyChanged(nameof(ShowKingdomHall));
					UpdateShowKingdomHall?.Invoke();
				}
			}
		}
		public bool ShowPublisherAddresses
		{
			get => _showPublisherAddresses;
			set
			{
				if (_showPublisherAddresses != value)
				{
					_showPublisherAddresses = value;
					RaisePropertyChanged(nameof(ShowPublisherAddresses));
					UpdateShowPublisherAddresses?.Invoke();
				}
			}
		}

		/// <summary>
		/// Each of the four mode setters calls RefreshMapFunctions. The derived Is/Can properties
		/// below have no setters of their own and would otherwise never notify.
		/// </summary>
		public bool IsDrawingShape
		{
			get => _isDrawingShape;
			set
			{
				if (_isDrawingShape != value)
				{
					_isDrawingShape = value;
					RaisePropertyChanged(nameof(IsDrawingShape));
					RefreshMapFunctions();
				}
			}
		}
		public bool IsEditingShape
		{
			get => _isEditingShape;
			set
			{
				if (_isEditingShape != value)
				{
					_isEditingShape = value;
					RaisePropertyChanged(nameof(IsEditingShape));
					RefreshMapFunctions();
				}
			}
		}
		public bool IsAddingEditingLabels
		{
			get => _isAddingEditingLabels;
			set
			{
				if (_isAddingEditingLabels != value)
				{
					_isAddingEditingLabels = value;
					RaisePropertyChanged(nameof(IsAddingEditingLabels));
					RefreshMapFunctions();
				}
			}
		}
		public bool IsEditingKingdomHallMarker
		{
			get => _isEditingKingdomHallMarker;
			set
			{
				if(_isEditingKingdomHallMarker != value)
				{
					_isEditingKingdomHallMarker = value;
					RaisePropertyChanged(nameof(IsEditingKingdomHallMarker));
					RefreshMapFunctions();
				}
			}
		}
		/// <summary>
		/// True while a shape is being drawn or edited; label editing and hall marker moves do not
		/// count.
		/// </summary>
		public bool IsDrawingNewOrEditingShape => (IsDrawingShape || IsEditingShape) == true;
		/// <summary>
		/// True when any of the four modes is active. The Can properties and several command guards
		/// block other actions while this holds.
		/// </summary>
		public bool IsPerformingMapFunctions => (IsDrawingShape
													|| IsEditingShape
													|| IsEditingKingdomHallMarker
													|| IsAddingEditingLabels) == true;
		public bool IsNotPerformingMapFunctions => !IsPerformingMapFunctions;
		public bool CanFindAddress => IsPerformingMapFunctions == false;
		/// <summary>
		/// Locating the hall is offered only when no mode is active and a hall coordinate is
		/// missing; a null latitude or a null longitude alone is enough.
		/// </summary>
		public bool CanLocateKingdomHall => IsPerformingMapFunctions == false && (JWSchedulerDataObject.CongregationTerritory.KingdomHallLatitude == null || JWSchedulerDataObject.CongregationTerritory.KingdomHallLongitude == null);
		public bool CanMoveKingdomHall => IsPerformingMapFunctions == false;
		public bool CanEditLabels => IsPerformingMapFunctions == false;
		public TerritoryLabel SelectedTerritoryLabel
		{
			get => _selectedTerritoryLabel;
			set
			{
				// Compared by reference, so assigning a different label with equal contents still
				// notifies.
				if (ReferenceEquals(_selectedTerritoryLabel, value) == false)
				{
					_selectedTerritoryLabel = value;
					RaisePropertyChanged(nameof(SelectedTerritoryLabel));
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// The data object is shared, not copied; the settings properties read and write it
		/// directly.
		/// </summary>
		public TerritoriesMasterMapViewModel(JWSchedulerDataObject jwSchedulerDataObject)
		{
			JWSchedulerDataObject = jwSchedulerDataObject;
			// The subscription covers only this initial collection instance.
			SelectedTerritoryCategories.CollectionChanged += OnCollectionChanged;

		}
		#endregion

		#region MapFunctions
		/// <summary>
		/// Re-announces every derived mode flag. It is also called after boundary deletion, so
		/// bound controls re-read these flags.
		/// </summary>
		private void RefreshMapFunctions()
		{
			RaisePropertyChanged(nameof(IsDrawingNewOrEditingShape));
			RaisePropertyChanged(nameof(IsPerformingMapFunctions));
			RaisePropertyChanged(nameof(IsNotPerformingMapFunctions));
			RaisePropertyChanged(nameof(CanFindAddress));
			RaisePropertyChanged(nameof(CanLocateKingdomHall));
			RaisePropertyChanged(nameof(CanMoveKingdomHall));
			RaisePropertyChanged(nameof(CanEditLabels));
		}
		/// <summary>
		/// Shows the loading state for a fixed number of seconds rather than until a load finishes;
		/// for example, 5 gives a 5000 ms delay. Because this is async void, the caller regains
		/// control at the await and cannot await the method.
		/// </summary>
		public async void StartMapLoading(int timeoutSeconds)
		{
			IsMapLoading = true;
			await Task.Delay(timeoutSeconds * 1000);
			IsMapLoading = false;
		}
		/// <summary>
		/// Dispatcher.Invoke runs the modal error window on the UI thread, so callers on other
		/// threads can use this method; the call blocks until the dialog closes.
		/// </summary>
		public void ShowNoKingdomHallAddressErrorMessage()
		{
			Application.Current.Dispatcher.Invoke(new Action(() =>
			{
				var customErrorSmallView = new CustomErrorSmallView("No Kingdom Hall Address has been entered. Please see Congregation Information.", "")
				{
					Owner = Application.Current.MainWindow,
					DataContext = this
				};
				customErrorSmallView.ShowDialog();
			}));
		}
		/// <summary>
		/// Defaults to true, so the hall is shown until the user turns it off.
		/// </summary>
		private bool _showKingdomHall = true;

		/// <summary>
		/// x and y are map coordinates in meters; x goes into LatitudeMeters and y into
		/// LongitudeMeters. The reprojected point's Y and X become the degree values. The new label
		/// takes the next ID before the dialog opens, whether or not it is later saved.
		/// </summary>
		public void CreateLabel(double x, double y)
		{
			SelectedTerritoryLabel = new TerritoryLabel()
			{
				ID = JWSchedulerDataObject.TerritoryLabelsNextID(),
				LatitudeMeters = x,
				LongitudeMeters = y
			};

			var pointShapePoint = HelperMethods.ReprojectPointShapeMetersToDecimalDegrees(new PointShape(SelectedTerritoryLabel.LatitudeMeters, SelectedTerritoryLabel.LongitudeMeters));

			SelectedTerritoryLabel.LatitudeDegrees = pointShapePoint.Y;
			SelectedTerritoryLabel.LongitudeDegrees = pointShapePoint.X;

			// The dialog binds to this view model and edits SelectedTerritoryLabel in place.
			var territoryLabelView = new TerritoryLabelView()
			{
				Owner = Application.Current.MainWindow,
				DataContext = this
			};

			// On OK, the label is stored only if its text is not blank, and the labels layer is
			// then rebuilt. On OK with blank text nothing is stored, but the label stays selected.
			// On cancel the selection is cleared.
			if (territoryLabelView.ShowDialog() == true)
			{
				if (string.IsNullOrWhiteSpace(SelectedTerritoryLabel.Text) == false)
				{
					JWSchedulerDataObject.CongregationTerritory.AddMasterMapLabel(SelectedTerritoryLabel);
					CreateLabelsLayer?.Invoke();
				}
			}
			else
			{
				SelectedTerritoryLabel = null;
			}
		}
		/// <summary>
		/// The ID arrives as a string, so labels are matched by the ToString form of their ID. Only
		/// the first match is removed, and an unknown ID does nothing.
		/// </summary>
		public void DeleteLabel(string ID)
		{
			var territoryLabel = (from x in JWSchedulerDataObject.CongregationTerritory.MasterMapLabels
								  where x.ID.ToString() == ID
								  select x).FirstOrDefault();
			if (territoryLabel != null)
			{
				JWSchedulerDataObject.CongregationTerritory.RemoveMasterMapLabel(territoryLabel.ID);
				CreateLabelsLayer?.Invoke();
			}
		}
		#endregion

		#region ImportsShared

		/// <summary>
		/// Reads the first coordinates element of a KML file, turns its tuples into a WKT polygon,
		/// reprojects it from degrees to meters and stores the WKT as the congregation border.
		/// Nothing is thrown to the caller: every outcome, including errors, is appended to the
		/// returned log text, which starts with the current date and program version.
		/// </summary>
		public string ProcessImportBoundaryFromKML(string filename)
		{
			// Matches runs of two or more spaces; it strips indentation inside the coordinates
			// block while keeping the single spaces that separate tuples.
			var rxSpaces = new Regex("[ ]{2,}");

			var importJWTOImportLog = DateTime.Now.ToString("yyyy-MM-dd")
				+ " Import Boundary from Google KML - Import Log "
				+ ProgramConstants.PROGRAM_VERSION + " "
				+ ProgramConstants.BUILD_VERSION + Environment.NewLine;

			try
			{
				string line;
				// An empty xmlns attribute on the element is removed so that the plain tag search
				// below still finds it.
				string kmlString = File.ReadAllText(filename).Replace("<coordinates xmlns=\"\">", "<coordinates>");


				int startNameInd = kmlString.IndexOf("<coordinates>") + "<coordinates>".Length;
				int endNameInd = kmlString.IndexOf("</coordinates>");
				// Without the opening tag, IndexOf gives -1, so the start index alone cannot be
				// trusted. Tag presence is tested directly, and an end tag before the start also
				// yields an empty string.
				string stringBetween = (kmlString.IndexOf("<coordinates>") >= 0 && endNameInd >= startNameInd)
					? kmlString.Substring(startNameInd, endNameInd - startNameInd)
					: "";

				if (string.IsNullOrEmpty(stringBetween))
				{
					importJWTOImportLog += " - No Boundary found in KML file. <coordinates> Element not found." + Environment.NewLine;
				}
				else
				{
					// KML tuples are lon,lat,alt separated by whitespace, while WKT wants "lon
					// lat" pairs separated by commas. An altitude of 0, 1 or 2 followed by a space
					// or line break becomes an @ marker; the remaining commas become spaces, and
					// then the markers become commas. For example, "-1.5,52.1,0 -1.6,52.2,0\n"
					// becomes "-1.5 52.1,-1.6 52.2" once the trailing comma is trimmed.
					var temp = rxSpaces.Replace(stringBetween, "")
												.TrimStart(new char[] { '\r', '\n' })
												.TrimStart(new char[] { '\r' })
												.Replace("\t", "")
												.Replace(",0 ", "@")
												.Replace(",1 ", "@")
												.Replace(",2 ", "@")
												.Replace(",0\n", "@")
												.Replace(",1\n", "@")
												.Replace(",2\n", "@")
												.Replace(",0\r", "@")
												.Replace(",1\r", "@")
												.Replace(",2\r", "@")
												.Replace(",", " ")
												.Replace("@", ",")
												.TrimEnd(new char[] { '\r' })
												.TrimEnd(new char[] { '\n' })
												.TrimEnd(new char[] { ',' });

					var fullstring = "";

					// Line breaks that survive the replacements would split pairs across lines.
					// Each line gets a trailing comma and the lines are joined, so pairs on
					// separate lines still end up comma-separated.
					using (StringReader reader = new StringReader(temp))
					{
						while ((line = reader.ReadLine()) != null)
						{
							if (!line.EndsWith(","))
							{
								line += ",";
							}

							fullstring += line;
						}
					}

					// Drops the comma added to the last line, then wraps the pairs as a single
					// outer ring.
					temp = fullstring.TrimEnd(new char[] { ',' });

					if (!string.IsNullOrWhiteSpace(temp))
					{
						temp = "POLYGON((" + temp + "))";
					}

					if (!string.IsNullOrWhiteSpace(temp))
					{
						// The feature is built from the WKT in degrees and reprojected, so the
						// stored border is in meters.
						var mapPolygon = new ThinkGeo.Core.Feature(temp, "ID");
						mapPolygon = HelperMethods.ReprojectFeatureDecimalDegreesToMeters(mapPolygon);
						importJWTOImportLog += " - Adding Boundary: " + temp + Environment.NewLine;

						// Replaces any existing border without asking;
						// ImportBoundaryFromKMLExecute asks for confirmation first.
						JWSchedulerDataObject.CongregationTerritory.CongregationBorderPolygon = mapPolygon.GetWellKnownText();
					}
					else
					{
						importJWTOImportLog += " - Could not add Territory. MapPolygon not found." + Environment.NewLine;
					}
				}
			}
			catch (IOException)
			{
				// An IOException is reported as the file being open elsewhere.
				importJWTOImportLog += Environment.NewLine + "Import Territories from GoogleKML - IOERROR" + Environment.NewLine + "KML File already open. Please close before Importing.";
			}

			catch (Exception ex)
			{
				importJWTOImportLog += "ImportTerritoriesFromGoogleKML() Error" + Environment.NewLine + ex.ToString();
			}

			return importJWTOImportLog;
		}

		#endregion

		#region Commands

		/// <summary>
		/// Each read of a command property creates a new RelayCommand; this one has no can-execute
		/// guard.
		/// </summary>
		public ICommand ImportBoundaryFromKML => new RelayCommand(ImportBoundaryFromKMLExecute);
		private void ImportBoundaryFromKMLExecute()
		{
			// If a border already exists, the user must confirm replacing it; any answer other
			// than yes stops the import.
			if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationTerritory.CongregationBorderPolygon) == false)
			{
				var customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.TerritoryMasterMapBoundaryAlreadyExists,
																		JWSchedulerDataObject.ProgramUI.AreYouSure)
				{
					Owner = Application.Current.MainWindow,
					DataContext = this
				};
				if (customWarningSmallView.ShowDialog() != true)
				{
					return;
				}
			}

			try
			{
				var dialog = new Microsoft.Win32.OpenFileDialog()
				{
					Filter = "KML (.kml)|*.kml"
				};

				if (dialog.ShowDialog() == true)
				{
					// ImportedOverallBoundary runs after processing even when the log records that
					// no boundary was found. The log text is then passed to
					// HelperMethods.SaveOpenImportLog.
					var importImportLog = ProcessImportBoundaryFromKML(dialog.FileName);
					ImportedOverallBoundary?.Invoke();
					HelperMethods.SaveOpenImportLog(JWSchedulerDataObject, importImportLog, JWSchedulerDataObject.ProgramUI.ImportBoundaryFromKML);
				}
			}

			catch (Exception ex)
			{
				// Exceptions from the file dialog, the hook or the log step are shown with their
				// full text in a modal error window on the UI thread.
				Application.Current.Dispatcher.Invoke(new Action(() =>
				{
					var customMessageView = new CustomErrorMediumView(JWSchedulerDataObject.ProgramUI.Error, ex.ToString())
					{
						Owner = Application.Current.MainWindow,
						DataContext = this
					};
					customMessageView.ShowDialog();
				}));
			}
		}

		public ICommand DeleteTerritoryBoundary => new RelayCommand(DeleteTerritoryBoundaryExecute, CanDeleteTerritoryBoundaryExecute);
		private bool CanDeleteTerritoryBoundaryExecute()
		{
			// Deletion needs no active map mode, an existing border, a non-demo program and edit
			// access to territories.
			return (IsPerformingMapFunctions == false)
							&& (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationTerritory.CongregationBorderPolygon) == false)
							&& JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Demo
							&& JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
		}
		private void DeleteTerritoryBoundaryExecute()
		{
			var customWarningSmallView = new CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.WarningPermanentlyDeleteData, JWSchedulerDataObject.ProgramUI.AreYouAbsolutelySure)
			{
				Owner = Application.Current.MainWindow,
				DataContext = this
			};
			var result = customWarningSmallView.ShowDialog();
			if (result == true)
			{
				// The border is cleared to an empty string, which the IsNullOrWhiteSpace checks
				// elsewhere treat as no border. The hook then updates the map.
				JWSchedulerDataObject.CongregationTerritory.CongregationBorderPolygon = "";
				DeleteCongregationBoundary?.Invoke();
				RefreshMapFunctions();
			}
		}

		public ICommand AddEditLabels => new RelayCommand(AddEditLabelsExecute, CanAddEditLabelsExecute);
		private bool CanAddEditLabelsExecute()
		{
			// Label editing is allowed regardless of the current mode; the command switches it on
			// and off.
			return JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Demo
							&& JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
		}
		private void AddEditLabelsExecute()
		{
			IsAddingEditingLabels = !IsAddingEditingLabels;
		}

		public ICommand LocateKingdomHallAddress
		{
			get { return new RelayCommand(LocateKingdomHallAddressExecute, CanLocateKingdomHallAddressExecute); }
		}
		/// <summary>
		/// Requires a hall address in the congregation data, a non-demo program and edit access.
		/// </summary>
		bool CanLocateKingdomHallAddressExecute()
		{
			return string.IsNullOrWhiteSpace(JWSchedulerDataObject.Congregation.KingdomHallAddress) == false
				&& JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Demo
				&& JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
		}
		/// <summary>
		/// Only re-announces CanLocateKingdomHall, so bound controls recheck whether the hall still
		/// lacks coordinates.
		/// </summary>
		void LocateKingdomHallAddressExecute()
		{
			RaisePropertyChanged(nameof(CanLocateKingdomHall));
		}

		public ICommand SaveMasterMap => new RelayCommand(SaveMasterMapExecute, CanSaveMasterMapExecute);
		/// <summary>
		/// Saving needs no active mode, a paper definition for the chosen size and quality, a
		/// non-demo program and edit access. The paper check lets SaveMasterMapExecute read
		/// SelectedTerritoryMasterMapPaperSize without a null test.
		/// </summary>
		private bool CanSaveMasterMapExecute()
		{
			return IsPerformingMapFunctions == false
							&& SelectedTerritoryMasterMapPaperSize != null
							&& JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.Demo
							&& JWSchedulerDataObject.UserAccess.TerritoriesAccess == ViewAccessTypes.Edit;
		}
		private async void SaveMasterMapExecute()
		{
			// Past the command guard, only CongregationGold status may save; every other status
			// sees an information message and stops.
			if (JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.CongregationGold)
			{
				var customErrorSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.FeatureAvailableInCongregationGold)
				{
					Owner = Application.Current.MainWindow,
					DataContext = this
				};
				customErrorSmallView.ShowDialog();
				return;
			}

			// A border is required before the confirmation question is asked.
			if (string.IsNullOrWhiteSpace(JWSchedulerDataObject.CongregationTerritory.CongregationBorderPolygon))
			{
				var customErrorSmallView = new CustomErrorSmallView(JWSchedulerDataObject.ProgramUI.TerritoryMasterMapSaveError,
																	JWSchedulerDataObject.ProgramUI.TerritoryMasterMapBoundaryNotExist)
				{
					Owner = Application.Current.MainWindow,
					DataContext = this
				};

				customErrorSmallView.ShowDialog();
				return;
			}

			var customQuestionMediumView = new CustomQuestionMediumView(JWSchedulerDataObject.ProgramUI.TerritoryMasterMapSaveMessage,
																	JWSchedulerDataObject.ProgramUI.AreYouSure,
																	"")
			{
				Owner = Application.Current.MainWindow,
				DataContext = this
			};

			if (customQuestionMediumView.ShowDialog() != true)
			{
				return;
			}

			// The suggested name joins the congregation name, the localized map title and the
			// paper size enum name with the language's space character. The extension is fixed to
			// PNG.
			var dialog = new Microsoft.Win32.SaveFileDialog()
			{
				FileName = JWSchedulerDataObject.Congregation.Name +
						   JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR +
						   JWSchedulerDataObject.CongregationLanguageUI.MasterTerritoryMap +
						   JWSchedulerDataObject.CongregationLanguageUI.SPACECHAR +
						   SelectedTerritoryMasterMapPaperSize.Size.ToString(),

				DefaultExt = ".png",
				Filter = "PNG (.png)|*.png"
			};

			if (dialog.ShowDialog() == true)
			{
				// Task.Run moves the SaveMasterMapAction work off the UI thread, and the method
				// ends once that action returns.
				await Task.Run(() =>
				{
					SaveMasterMapAction?.Invoke(dialog.FileName);
				});
			}
		}
		#endregion
	}
}
