/*
 * Reads a photographed answer form from the device camera and scores it, all inside one Unity
 * MonoBehaviour. Start launches init, which picks and starts a camera and allocates the OpenCV
 * mats and textures. Update then takes each new frame into rgbaMat, searches a thresholded edge
 * image for six small square markers and, once all six are found in one frame, warps the form into
 * a fixed 320x240 layout. KeyPoints samples fixed pixels of that warped image to confirm the form
 * and read its type code; it runs synchronously up to its first yield, so the secOK it sets is
 * checked later in the same Update. With secOK set, Answers reads every answer field, KTT scores
 * the sections, and kontrol accepts the result only once the same answers have repeated across
 * frames. An accepted result stops the camera, builds an OgrenciClass with the form and label
 * images, and stores it through mydata's members.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using OpenCVForUnity;
using System.Linq;

namespace OpenCVForUnitySample
{
	/// <summary>
	/// All scanning state lives in instance fields, and initDone gates Update, so no mat is touched
	/// before init has allocated every buffer for the real frame size.
	/// </summary>
	public class YgsOpticalFlowSample : MonoBehaviour
	{
		public soundPlayer sp;
		/// <summary>
		/// Counts frames in which more than three of the six markers were found. Once it reaches
		/// 10, Update also clears p1Point on every incomplete frame, and nothing in this class sets
		/// it back.
		/// </summary>
		private int sayiciKareler;
		private int sayiciSecurity;

		/// <summary>
		/// Instance used for the per-frame lookups TestGetir2 and TestTypeGetir; Start creates a
		/// separate DatabaseManager for getSecim.
		/// </summary>
		private DatabaseManager dbManager = new DatabaseManager();

		private int sayiciData;
		private int sayiciTestNo;

		/// <summary>
		/// Top-left corners of marker squares found by the current search; null means not found
		/// yet. p1Point to p4Point are the left-bottom, left-top, right-bottom and right-top corner
		/// markers that drive the warp, while p5Point and p6Point are the bottom and top markers of
		/// the middle band, which only gate it.
		/// </summary>
		private Point p1Point, p2Point, p3Point, p4Point, p5Point, p6Point;

        public Image imgIsim;

		public ListView lv;
		/// <summary>
		/// Start shows exactly one of cvListe and cvPuan by setting its alpha to 1 and the other's
		/// to 0, chosen by mydata.Ogrenci.
		/// </summary>
		public CanvasGroup cv,cvListe,cvPuan;

		/// <summary>
		/// The webcam texture.
		/// </summary>
		WebCamTexture webCamTexture;
		WebCamDevice webCamDevice;

		/// <summary>
		/// The colors.
		/// </summary>
		Color32[] colors;

		/// <summary>
		/// Determines if should use front facing.
		/// </summary>
		public bool shouldUseFrontFacing = false;

		/// <summary>
		/// The rgba mat.
		/// </summary>
		Mat rgbaMat;
		Mat isim;
		/// <summary>
		/// Display copy of the frame that receives the guide squares and the outlines of found
		/// markers; it is what the quad shows while searching.
		/// </summary>
		Mat rgbaMat2;
		Mat rgbaMat3;

		/// <summary>
		/// The optical flow this mat.
		/// </summary>
		Mat optik90degree;
		/// <summary>
		/// matOpFlowThis is the working single-channel image of the marker search: grayscale first,
		/// then thresholded, then reduced to Canny edges, all in place.
		/// </summary>
		Mat matOpFlowThis, matOpFlowPrev;

		/// <summary>
		/// The MOPcorners.
		/// </summary>
		MatOfPoint MOPcorners;

		/// <summary>
		/// The m MO p2fpts this.
		/// </summary>
		MatOfPoint2f mMOP2fptsThis, mMOP2fptsPrev, mMOP2fptsSafe;

		/// <summary>
		/// The m MOB status.
		/// </summary>
		MatOfByte mMOBStatus;

		/// <summary>
		/// The m MO ferr.
		/// </summary>
		MatOfFloat mMOFerr;

		/// <summary>
		/// The texture.
		/// </summary>
		Texture2D texture;

		/// <summary>
		/// Indicates whether this instance is initialized.
		/// </summary>
		bool initDone = false;

		/// <summary>
		/// The screenOrientation.
		/// </summary>
		ScreenOrientation screenOrientation;

        public Text mText;
        public Text resultText;

		/// <summary>
		/// Indicates whether this instance is safe.
		/// </summary>
		bool secOK = false;

		/// <summary>
		/// The c.
		/// </summary>
		Color32[] c;
		Color32[] c2;

		/// <summary>
		/// Requested camera size. The same fields are the target corners of the perspective warp,
		/// so the warped form fills a 320x240 area whatever resolution the camera delivers.
		/// </summary>
		int width = 320;
		int height = 240;

		int W;
		int H;

		bool isQuit = false;

		/// <summary>
		/// Radius of the answer circles that KTT draws; Answers sets it per form type, from 7 for
		/// type 1 down to 2 for type 5.
		/// </summary>
		int circleSize = 1;

		int iGFFTMax = 40;

		/// <summary>
		/// The mats hold RGBA, so the channel order is red, green, blue, alpha.
		/// </summary>
		Scalar colorRed = new Scalar(255, 0, 0, 255);
		int iLineThickness = 3;

		public string LastResult = "";

		private bool shouldEncodeNow = false;

		public Image OptikImage;
		/// <summary>
		/// Texture that shows the warped form after a result. Update recreates it for every
		/// complete marker set, and OnChangeCameraButton shows it.
		/// </summary>
		Texture2D resultImage;
		/// <summary>
		/// Shows one of the two canvas groups by mydata.Ogrenci, caps the frame rate and starts the
		/// camera setup.
		/// </summary>
		void Start ()
		{
			if (mydata.Ogrenci)
			{
				cvListe.alpha = 0;
				cvPuan.alpha = 1;
			}
			else
			{
				cvListe.alpha = 1;
				cvPuan.alpha = 0;
			}
			// A separate instance. StartCoroutine runs init up to its first yield before
			// returning, so getSecim runs after a camera has been picked and started, but before
			// its first frame arrives.
			DatabaseManager db = new DatabaseManager();
			// Capping at 20 frames per second limits how often the whole detection pipeline in
			// Update can run.
			Application.targetFrameRate = 20;

			StartCoroutine (init ());
			db.getSecim();

		}
		
		private IEnumerator init ()
		{
			
			// On a repeated call the old camera is stopped and every native mat is released before
			// new ones are made. initDone goes false first so Update skips frames in the meantime.
			if (webCamTexture != null) {
				webCamTexture.Stop ();
				initDone = false;
				isim.Dispose();
				rgbaMat.Dispose ();
				rgbaMat2.Dispose ();
				rgbaMat3.Dispose ();

				matOpFlowThis.Dispose ();
				matOpFlowPrev.Dispose ();
				MOPcorners.Dispose ();
				mMOP2fptsThis.Dispose ();
				mMOP2fptsPrev.Dispose ();
				mMOP2fptsSafe.Dispose ();
				mMOBStatus.Dispose ();
				mMOFerr.Dispose ();
			}
			// Checks how many and which cameras are available on the device
			for (int cameraIndex = 0; cameraIndex < WebCamTexture.devices.Length; cameraIndex++) {
				
				// The first device whose facing matches shouldUseFrontFacing is taken and
				// requested at width by height; the loop stops there.
				if (WebCamTexture.devices [cameraIndex].isFrontFacing == shouldUseFrontFacing) {
					
					Debug.Log (cameraIndex + " name " + WebCamTexture.devices [cameraIndex].name + " isFrontFacing " + WebCamTexture.devices [cameraIndex].isFrontFacing);
					webCamDevice = WebCamTexture.devices [cameraIndex];
					webCamTexture = new WebCamTexture (webCamDevice.name, width, height);
					
					break;
				}
			}
			
			// No matching device, so the first device is used. With no camera at all, devices[0]
			// throws IndexOutOfRangeException.
			if (webCamTexture == null) {
				webCamDevice = WebCamTexture.devices [0];
				webCamTexture = new WebCamTexture (webCamDevice.name, width, height);
			}

			Debug.Log ("width " + webCamTexture.width + " height " + webCamTexture.height + " fps " + webCamTexture.requestedFPS);
			
			
			// Starts the camera
			webCamTexture.Play ();
			W = webCamTexture.width;
			H = webCamTexture.height;
			
			// Yields one frame at a time until the camera delivers a frame, because only then do
			// the buffers below get the real frame size.
			while (true) {
				//If you want to use webcamTexture.width and webcamTexture.height on iOS, you have to wait until webcamTexture.didUpdateThisFrame == 1, otherwise these two values will be equal to 16. (http://forum.unity3d.com/threads/webcamtexture-and-error-0x0502.123922/)
				if (webCamTexture.didUpdateThisFrame) {
					
					Debug.Log ("width " + webCamTexture.width + " height " + webCamTexture.height + " fps " + webCamTexture.requestedFPS);
					Debug.Log ("videoRotationAngle " + webCamTexture.videoRotationAngle + " videoVerticallyMirrored " + webCamTexture.videoVerticallyMirrored + " isFrongFacing " + webCamDevice.isFrontFacing);
					
					// From here every buffer is sized to the delivered frame, which can differ
					// from the requested 320x240.
					colors = new Color32[webCamTexture.width * webCamTexture.height];
					isim  = new Mat (200, 30, CvType.CV_8UC4);
					// Rows come before columns in Mat, so this is height by width, the layout that
					// webCamTextureToMat fills.
					rgbaMat = new Mat ( webCamTexture.height, webCamTexture.width, CvType.CV_8UC4);
					// Left empty because OpenCV allocates an output mat with the right size and
					// type on first use.
					rgbaMat2 = new Mat ();
						rgbaMat3 = new Mat ();
					matOpFlowThis = new Mat ();
					matOpFlowPrev = new Mat ();
					MOPcorners = new MatOfPoint ();
					mMOP2fptsThis = new MatOfPoint2f ();
					mMOP2fptsPrev = new MatOfPoint2f ();
					mMOP2fptsSafe = new MatOfPoint2f ();
					mMOBStatus = new MatOfByte ();
					mMOFerr = new MatOfFloat ();
					
					texture = new Texture2D (webCamTexture.width, webCamTexture.height, TextureFormat.RGBA32, false);
					resultImage = new Texture2D (webCamTexture.width, webCamTexture.height, TextureFormat.RGBA32, false);
				    c2 = new Color32[webCamTexture.width * webCamTexture.height];
					// The quad shows texture until a result swaps resultImage in.
					gameObject.GetComponent<Renderer> ().material.mainTexture = texture;		
					
					updateLayout ();
					
					screenOrientation = Screen.orientation;
					
					// Set as the last step so Update never sees half-built buffers.
					initDone = true;
					
					break;
				} else {
					yield return 0;
				}
			}
		}
		
		/// <summary>
		/// Scales the display quad to the camera frame and sets the orthographic camera so the
		/// frame fills the screen.
		/// </summary>
		private void updateLayout ()
		{
			
			gameObject.transform.localRotation = new Quaternion (0, 0, 0, 0);
			// One world unit per camera pixel, so a 320x240 frame becomes a 320x240 quad.
			gameObject.transform.localScale = new Vector3 (webCamTexture.width, webCamTexture.height, 1);
			
			// A camera that reports a quarter turn has its quad turned -90 degrees around Z to
			// stand upright.
			if (webCamTexture.videoRotationAngle == 90 || webCamTexture.videoRotationAngle == 270) {
				gameObject.transform.eulerAngles = new Vector3 (0, 0, -90);
			}
			
			float width = 0;
			float height = 0;

			// With a quarter turn the visible width and height are swapped. Angles other than 0,
			// 90, 180 and 270 leave both at 0, which makes both scales infinite and the else
			// branch sets size 0.
			if (webCamTexture.videoRotationAngle == 90 || webCamTexture.videoRotationAngle == 270) {
				width = gameObject.transform.localScale.y;
				height = gameObject.transform.localScale.x;
			} else if (webCamTexture.videoRotationAngle == 0 || webCamTexture.videoRotationAngle == 180) {
				width = gameObject.transform.localScale.x;
				height = gameObject.transform.localScale.y;
			}

            // The smaller ratio shows which screen side limits the fit. Example: a 320x240 frame
            // on a 1080x1920 screen gives 3.375 against 8, so the width is fitted and the size is
            // 320*1920/1080/2, about 284.4; on a landscape screen the else branch gives 240/2 =
            // 120.
            float widthScale = Screen.width / width;
            float heightScale = Screen.height / height;
			if (widthScale < heightScale) {
                // A screen exactly 800 pixels wide uses the fixed 1280:720 ratio instead of its
                // own.
                if (Screen.width == 800)
                {
                    Camera.main.orthographicSize = (width * 1280.0f / 720.0f) / 2;
                }
                else
                {
                    Camera.main.orthographicSize = (width * Screen.height / Screen.width) / 2;
                }
			} else {
				// Height-limited case: half the image height fills the view vertically.
				Camera.main.orthographicSize = height / 2;
			}
		}
		
		/// <summary>
		/// Per frame: relayout on rotation, take the new frame, look for markers and, when all are
		/// found, warp, identify, read and score the form.
		/// </summary>
		void Update ()
		{

			if (!initDone)
				return;

			// Orientation is compared with the value saved last time so the layout is rebuilt only
			// when it changes.
			if (screenOrientation != Screen.orientation) {
				screenOrientation = Screen.orientation;
				updateLayout ();
			}

			
			// Frames are processed only when the camera delivered a new one, so at most once per
			// camera frame.
			if (webCamTexture.didUpdateThisFrame) {

                if (c == null) c = webCamTexture.GetPixels32();

				// colors serves as the staging buffer, so this conversion allocates nothing.
				Utils.webCamTextureToMat (webCamTexture, rgbaMat, colors);
				
				// OpenCV flip code 1 mirrors left-right, 0 top-bottom and -1 both. The back camera
				// at 180 or 270 is turned half a turn, and the front camera is mirrored per angle.
				if (webCamDevice.isFrontFacing) {
					if (webCamTexture.videoRotationAngle == 0) {
						Core.flip (rgbaMat, rgbaMat, 1);
					} else if (webCamTexture.videoRotationAngle == 90) {
						Core.flip (rgbaMat, rgbaMat, 0);
					}
					if (webCamTexture.videoRotationAngle == 180) {
						Core.flip (rgbaMat, rgbaMat, 0);
					} else if (webCamTexture.videoRotationAngle == 270) {
						Core.flip (rgbaMat, rgbaMat, 1);
					}
				} else {
					if (webCamTexture.videoRotationAngle == 180) {
						Core.flip (rgbaMat, rgbaMat, -1);
					} else if (webCamTexture.videoRotationAngle == 270) {
						Core.flip (rgbaMat, rgbaMat, -1);
					}
				}

				// The clean frame stays in rgbaMat for the warp, and only the copy gets drawn on.
				rgbaMat.copyTo(rgbaMat2);
               // The marker search runs only while mydata.yeniOptik is true; OnNewButton sets it.
               if(mydata.yeniOptik){
						// Draws four 70x70 guide squares at the frame corners, the same 70-pixel
						// zones the corner-marker tests below accept.
						Imgproc.rectangle(rgbaMat2, new Point(rgbaMat.size().width-70, 0), new Point(rgbaMat.size().width -1, 70), colorRed, 1);
						Imgproc.rectangle(rgbaMat2, new Point(0, 0), new Point(70, 70), colorRed, 1);
						Imgproc.rectangle(rgbaMat2, new Point(70, rgbaMat.size().height-70), new Point(0, rgbaMat.size().height-1), colorRed, 1);
						Imgproc.rectangle(rgbaMat2, new Point(rgbaMat.size().width-70, rgbaMat.size().height -70 ), new Point(rgbaMat.size().width  -1, rgbaMat.size().height -1), colorRed, 1);


                    // The search works on one channel only.
                    Imgproc.cvtColor(rgbaMat, matOpFlowThis, Imgproc.COLOR_RGBA2GRAY);

					int maxValue = 255;
					int blockSize = 61;
					int meanOffset = 20;

					// Method 0 is the mean method. A pixel becomes 255 when it is brighter than
					// the mean of its 61x61 block minus 20, so the markers stand out under uneven
					// light; the block size must stay odd.
					Imgproc.adaptiveThreshold(matOpFlowThis, matOpFlowThis, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);

					// Canny with thresholds 200 and 300 and a 3x3 aperture keeps the outlines of
					// the binary regions for findContours.
					Imgproc.Canny(matOpFlowThis, matOpFlowThis, 200, 300, 3, false);

					List<MatOfPoint> contours = new List<MatOfPoint>();
					Mat hierarchy = new Mat();
					// RETR_LIST returns every contour without nesting, and CHAIN_APPROX_SIMPLE
					// keeps only their corner points.
					Imgproc.findContours(matOpFlowThis, contours, hierarchy, Imgproc.RETR_LIST, Imgproc.CHAIN_APPROX_SIMPLE);

					for (int i = 0; i < contours.Count; i++)
					{
						MatOfPoint points = contours[i];
						MatOfPoint2f points2f = new MatOfPoint2f(points.toArray());

						MatOfPoint2f approxCurve = new MatOfPoint2f();

						// Simplifies the outline with a 3-pixel tolerance as a closed curve;
						// exactly four vertices means a four-sided shape and a marker candidate.
						Imgproc.approxPolyDP(points2f, approxCurve, 3, true);

						if (approxCurve.total() == 4)
						{
							MatOfPoint points3 = new MatOfPoint(approxCurve.toArray());

							OpenCVForUnity.Rect rect = Imgproc.boundingRect(points3);
							points3.Dispose();

							// Only shapes whose bounding box is 6 to 14 pixels in both width and
							// height pass, which screens out answer bubbles and text.
							if (rect.width < 15 && rect.height < 15 && rect.width > 5 && rect.height > 5) {
								// Middle band of the frame, more than 130 pixels from either side;
								// in a 320-wide frame that is x from 131 to 189.
								if (rect.x > 130 && rect.x < rgbaMat.width () - 130){
									// The null checks keep the first match in a frame. p5Point
									// needs the box top in the bottom 60 rows and p6Point in the
									// top 60 rows; neither is outlined on the display.
									if(p5Point == null && rect.y > matOpFlowThis.height() - 60)
										p5Point = new Point(rect.x,rect.y); 
									if(p6Point == null && rect.y < 60)
										p6Point = new Point(rect.x,rect.y);
								}else{

									// Corner markers must lie wholly inside a 70-pixel corner
									// zone. Image y grows downward, so p1Point is the left-bottom
									// one; the first contour found per corner wins and gets a
									// thick outline.
									if (p1Point == null && rect.x + rect.width < 70 && rect.y > matOpFlowThis.height() - 70)
									{
										p1Point = new Point(rect.x,rect.y);
										Imgproc.rectangle(rgbaMat2, new Point(rect.x, rect.y), new Point(rect.x + rect.width, rect.y + rect.height), colorRed, 2);
									}

									if (p2Point == null && rect.x + rect.width < 70 && rect.y + rect.height < 70)
									{
										p2Point = new Point(rect.x,rect.y);
										Imgproc.rectangle(rgbaMat2, new Point(rect.x, rect.y), new Point(rect.x + rect.width, rect.y + rect.height), colorRed, 2);
									}

									if (p3Point == null && rect.x > matOpFlowThis.width() - 70 && rect.y > matOpFlowThis.height() - 70)
									{
										p3Point = new Point(rect.x,rect.y);
										Imgproc.rectangle(rgbaMat2, new Point(rect.x, rect.y), new Point(rect.x + rect.width, rect.y + rect.height), colorRed, 2);
									}

									if (p4Point == null && rect.x > matOpFlowThis.width() - 70 && rect.y + rect.height < 70)
									{
										p4Point = new Point(rect.x,rect.y);
										Imgproc.rectangle(rgbaMat2, new Point(rect.x, rect.y), new Point(rect.x + rect.width, rect.y + rect.height), colorRed, 2);
									}
								}
							}
						}
						// Every native mat made in this loop is released each time round, since a
						// contour count in the hundreds per frame would otherwise pile up native
						// memory.
						points.Dispose();
						points2f.Dispose();
						approxCurve.Dispose();
					}
					hierarchy.Dispose();
			} // yeniOptik true kısmı..
					
					// All six markers in one frame: the form is taken as fully in view.
					if (p1Point != null && p2Point != null && p3Point != null && p4Point != null && p5Point != null && p6Point != null)
					{

                        // The old texture is destroyed before a new one is made so that complete
                        // frames do not leave unused textures behind.
                        Destroy(resultImage);
                        resultImage = new Texture2D(rgbaMat.cols(), rgbaMat.rows(), TextureFormat.RGBA32, false);
						Mat newAshape;
						
						Mat warpMat;
						
						// warpPerspective gives the destination the size and type of its source,
						// so the dimensions given here are replaced.
						newAshape = new Mat (rgbaMat.width (), rgbaMat.height (), 0);
						Mat optikMat = new Mat (rgbaMat.height (), rgbaMat.width (), 0);
						List<Point> pList1 = new List<Point> ();
						
						// Source corners in the order left-bottom, left-top, right-bottom,
						// right-top are mapped to (0,240), (0,0), (320,240) and (320,0). Marker
						// top-left corners, not their centres, become the image corners.
						pList1.Add (p1Point);
						pList1.Add (p2Point);
						pList1.Add (p3Point);
						pList1.Add (p4Point);
						
						Mat corners1 = Converters.vector_Point2f_to_Mat (pList1);
						
						Point p1 = new Point (width, 0);
						Point p2 = new Point (width, height);
						Point p3 = new Point (0, 0);
						Point p4 = new Point (0, height);
						
						List<Point> pList2 = new List<Point> ();
						
						pList2.Add (p4);
						pList2.Add (p3);
						pList2.Add (p2);
						pList2.Add (p1);
						Mat corners2 = Converters.vector_Point2f_to_Mat (pList2);
						
						// Builds the 3x3 homography from the four point pairs; the two lists must
						// stay in matching order, or the form comes out mirrored or turned.
						warpMat = Imgproc.getPerspectiveTransform (corners1, corners2);
						
						// The output keeps the frame size; the form itself fills the top-left
						// 320x240 of it.
						Imgproc.warpPerspective (rgbaMat, newAshape, warpMat, rgbaMat.size ());
						
						// KeyPoints runs up to its first yield right here, so secOK already
						// reflects this warped image when it is checked next.
						StartCoroutine (KeyPoints (newAshape, "11540"));
						
						
						// Form not confirmed: keep showing the live frame with the guides and
						// marker outlines.
						if (!secOK){
							Utils.matToTexture2D (rgbaMat2, texture, colors);
							gameObject.GetComponent<Renderer> ().material.mainTexture = texture;
						} else {
							// An id above -1 means the type code read by KeyPoints was found by
							// TestTypeGetir.
							if (mydata.testType.id >-1) {
								FMT myFMT = new FMT ();
								myFMT.ALANLAR.Add (mydata.testType.alan);
								Debug.Log ("Form Tipi: " + mydata.testType.formTipi);
								Debug.Log ("Test No: " + mydata.testyeni.testno);
                                
                                // The test is looked up by mydata.testyeni.testno; null leads to
                                // the not-found branch below.
                                mydata.test = dbManager.TestGetir2(mydata.testyeni.testno);
                                if (mydata.test != null)
                                {

                                    // Veritabanından alınan test,optik üzerinde aranan test ile eşleşiyorsa test yükleniyor..

                                    Answers(newAshape, mydata.test.testFMT, mydata.testType.formTipi);

                                    // KTT also runs its scoring and circle drawing before its
                                    // first yield, so the circles are on newAshape when it is
                                    // copied to resultImage below and when kontrol reads the
                                    // answers.
                                    StartCoroutine(KTT(newAshape));
                                    // Accepts only when the same answers have been read on several
                                    // frames in a row; until then the next complete frame reads
                                    // the form again.
                                    if (kontrol(mydata.test))
                                    {


                                        if (mydata.speechActive)
                                        {
                                            StartCoroutine(sp.SpeechPlay(1));
                                        }
                                        else
                                        {
                                            StartCoroutine(sp.BipPlay(1));
                                        }

                                        lv.ListeyiOlustur();

                                        cv.alpha = 1;

                                        Handheld.Vibrate();

                                        // Stopping the camera freezes the screen on the result,
                                        // and clearing secOK keeps later frames from scoring the
                                        // same form.
                                        OnDisable();
                                        mText.text = string.Empty;
                                        secOK = false;
                                        Utils.matToTexture2D(newAshape, resultImage, colors);
                                        gameObject.GetComponent<Renderer>().material.mainTexture = resultImage;
                                        OgrenciClass yeni = new OgrenciClass();
                                        // The texture is 240 wide and 320 tall to hold the form
                                        // turned upright.
                                        Texture2D optk = new Texture2D(240, 320, TextureFormat.RGBA32, false);
                                        // A transpose followed by a left-right flip turns the
                                        // image 90 degrees clockwise.
                                        Core.transpose(newAshape, optikMat);
                                        Core.flip(optikMat, optikMat, 1);
                                        Utils.matToTexture2D(optikMat, optk, colors);

                                        yeni.optik = optk;

                                        // The etiket string holds x, y, width, height and a
                                        // rotation flag separated by '|'. Example:
                                        // "10|20|100|30|Y" cuts a 100x30 area at (10,20) and,
                                        // rotated, gives a 30x100 texture.
                                        string[] result = mydata.test.etiket.Split('|');

                                        // submat shares pixels with newAshape, so the in-place
                                        // flips below also change that area of newAshape.
                                        Mat etiketMat = newAshape.submat(new OpenCVForUnity.Rect(new Point(Convert.ToInt32(result[0]), Convert.ToInt32(result[1])), new Size(Convert.ToInt32(result[2]), Convert.ToInt32(result[3]))));
                                       
                                        Texture2D im; 

                                        // Flag "Y": turned 90 degrees clockwise, so the texture
                                        // takes height as its width.
                                        if (result[4] == "Y")
                                        {
                                            Core.transpose(etiketMat, etiketMat);
                                            Core.flip(etiketMat, etiketMat, 1);
                                            im = new Texture2D(Convert.ToInt32(result[3]), Convert.ToInt32(result[2]), TextureFormat.RGBA32, false);
                                        }
                                        else
                                        {
                                            // Otherwise both flips together turn the area half a
                                            // turn, and the size stays as given.
                                            Core.flip(etiketMat, etiketMat, 1);
                                            Core.flip(etiketMat, etiketMat, 0);
                                            im = new Texture2D(Convert.ToInt32(result[2]), Convert.ToInt32(result[3]), TextureFormat.RGBA32, false);
                                        }

                                        Utils.matToTexture2D(etiketMat, im);
                                        im.Apply();

                                        imgIsim.sprite = Sprite.Create(im, new UnityEngine.Rect(0, 0, im.width, im.height), new Vector2(0.5f, 0.5f));
                                        yeni.isim = im;

                                        // YGS tests get their scores from FormYGS before the
                                        // totals are computed.
                                        if (mydata.test.testTipi == "YGS")
                                        {
                                            FormYGS hes = new FormYGS();
                                            mydata.test.ygsPuanlar = hes.ygsHesapla();
                                        }
                                        yeni.test = mydata.test;
                                        yeni.ToplamHesapla();
                                        mydata.ogrenci = yeni;

                                        // Only when mydata.Ogrenci is false is the result added to
                                        // the list for its test type; types other than YGS and KTT
                                        // are not added.
                                        if (!mydata.Ogrenci)
                                        {
                                            if (mydata.test.testTipi == "YGS")
                                            {
                                                mydata.ygsOgrenciler.Add(yeni);
                                            }
                                            else if (mydata.test.testTipi == "KTT")
                                            {
                                                mydata.kttOgrenciler.Add(yeni);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No test matched the number: stop the camera, show the warped
                                    // form and report it in mText.
                                    if (mydata.speechActive)
                                    {
                                        StartCoroutine(sp.SpeechPlay(2));
                                    }
                                    else
                                    {
                                        StartCoroutine(sp.BipPlay(2));
                                    }
                                    Handheld.Vibrate();
                                    OnDisable();
                                    secOK = false;
                                    Utils.matToTexture2D(newAshape, resultImage, colors);
                                    gameObject.GetComponent<Renderer>().material.mainTexture = resultImage;
                                    mText.text = "Test bulunamadı!";
                                }
							} else {

								mText.text = ("Optik form bilgisi okunamadı!");

							}
						}
						// Native mats of this frame are released here; the coroutines started
						// above have already finished their image work at this point.
						newAshape.Dispose ();
						optikMat.Dispose ();
						corners1.Dispose ();
						corners2.Dispose ();
						warpMat.Dispose ();

						// All six are cleared so the next form needs a fresh complete set of
						// markers.
						p1Point = null;
						p2Point = null;
						p3Point = null;
						p4Point = null;
						p5Point = null;
						p6Point = null;
					}
					else
					{
						// say counts how many markers this frame found.
						int say = 0;
						if (p1Point != null) say++;
						if (p2Point != null) say++;
						if (p3Point != null) say++;
						if (p4Point != null) say++;
						if (p5Point != null) say++;
						if (p6Point != null) say++;
						// More than three found counts toward sayiciKareler.
						if (say > 3) {
							sayiciKareler++;
						}
						// p1Point is kept across frames until sayiciKareler reaches 10; after that
						// it is cleared like the others.
						if (sayiciKareler >= 10)
						{
							p1Point = null;
						}

						// The remaining markers are found again from scratch on each frame.
						p2Point = null;
						p3Point = null;
						p4Point = null;
						p5Point = null;
						p6Point = null;
						say = 0;
							
							Utils.matToTexture2D (rgbaMat2, texture, colors);
							gameObject.GetComponent<Renderer> ().material.mainTexture = texture;
					}
			}
		}


        /// <summary>
        /// Checks the warped form and reads its type code. It samples eight fixed pixels of the
        /// thresholded image, each with its four neighbours one pixel away, and requires more than
        /// three of the five to be 255. Only if all eight pass does it read five more pixels as a
        /// bit string, look up mydata.testType and set secOK. The sayi parameter is not read.
        /// </summary>
        IEnumerator KeyPoints(Mat outputMat, string sayi)
        {
            bool detected = true;

            Mat m = new Mat(outputMat.height(), outputMat.width(), CvType.CV_8UC4);
            outputMat.copyTo(m);
            int kolonBaslangic = 0;
            int cevap = 0;
            List<Point> ansPoint = new List<Point>();
            int secimSayisi = 0;
            int sayici = 0;
            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), 0);
            outputMat.copyTo(ansMat);
            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;

            // Same mean adaptive threshold as the marker search but with offset 10.
            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);
            // Two points near the left edge, three near the bottom row at y 238 and three along
            // the top at y 1. For a 240-row image their neighbours stay within rows 0 to 239, so
            // any new point must keep one pixel of margin.
            Point[] pList = new Point[8];

            pList[0] = new Point(2, 81.3);
            pList[1] = new Point(2, 162.3);
            pList[4] = new Point(84, 238);
            pList[5] = new Point(164, 238);
            pList[6] = new Point(244.3, 238);
            pList[7] = new Point(84, 1);
            pList[2] = new Point(164, 1);
            pList[3] = new Point(244.3, 1);


            // A point passes with at least four white samples of five; a single failing point sets
            // detected to false, and the loop still visits the rest.
            for (int j = 0; j < pList.Length; j++)
            {
                int px_x = (int)pList[j].x;
                int px_y = (int)pList[j].y;
                double[] rgb1 = ansMat.get(px_y, px_x + 1);
                double[] rgb2 = ansMat.get(px_y, px_x - 1);
                double[] rgb3 = ansMat.get(px_y, px_x);
                double[] rgb4 = ansMat.get(px_y + 1, px_x);
                double[] rgb5 = ansMat.get(px_y - 1, px_x);
                if (rgb1[0] == byte.MaxValue) sayici++;
                if (rgb2[0] == byte.MaxValue) sayici++;
                if (rgb3[0] == byte.MaxValue) sayici++;
                if (rgb4[0] == byte.MaxValue) sayici++;
                if (rgb5[0] == byte.MaxValue) sayici++;
                if (sayici > 3) {
                    cevap = j;
                    secimSayisi++;
                }  else {
                    detected = false;
                    
                }
                sayici = 0;
            }

            sayici = 0;
            secimSayisi = 0;
            cevap = 0;
            kolonBaslangic++;
            ansPoint.Clear();
            m.Dispose();

            // Only a confirmed form gets its type read.
            if(detected){


                string type = string.Empty;


                // Five pixels in the column at x 318 (317 plus one), from y 168 upward to y 88 in
                // steps of 20; index 0 is the lowest.
                Point[] pList2 = new Point[5];

                pList2[4] = new Point(317, 88.3);
            pList2[3] = new Point(317, 108.3);
            pList2[2] = new Point(317, 128.3);
            pList2[1] = new Point(317, 148.3);
            pList2[0] = new Point(317, 168.3);

                // One character per pixel, '1' for 255 and '0' otherwise, lowest first. Example:
                // white at 168, 128 and 88 gives "10101".
                for (int j = 0; j < pList2.Length; j++)
                    {
                        int px_x = (int)pList2[j].x;
                        int px_y = (int)pList2[j].y;
                        double[] rgb1 = ansMat.get(px_y, px_x + 1);
                        if (rgb1[0] == byte.MaxValue) {
                            type += "1";
                         }else {
                             type += "0";
                         }
                    }
                        ansMat.Dispose();
                        Debug.Log(type);
                        // The bit string is the key for the test type lookup; its id is checked in
                        // Update.
                        mydata.testType = dbManager.TestTypeGetir(type);
                        secOK = true;
                        // secOK is already true before this yield, which is what Update relies on.
                        yield return new WaitForSeconds(1f);
                }else{
                    ansMat.Dispose();
                    secOK = false;
                    yield return false;
                }

            yield return new WaitForSeconds(0.1f);
        }

		
		/// <summary>
		/// Reads the answer fields of form type 1. For each Alan it walks a grid of questions by
		/// options, samples five pixels around each grid point and builds the read string in
		/// OKUNAN_DEGER. It also stores the marked points per question for KTT.
		/// </summary>
		IEnumerator Answers1 (Mat outputMat, FMT alanlar)
		{
			string sonuc = string.Empty;

			Mat ansMat = new Mat (rgbaMat.width (), rgbaMat.height (), 0);
			outputMat.copyTo (ansMat);
			Imgproc.cvtColor (ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
			Imgproc.GaussianBlur (ansMat, ansMat, new Size (5, 5), 0, 0);
			int maxValue = 255;
			int blockSize = 61;
			int meanOffset = 10;

			Imgproc.adaptiveThreshold (ansMat, ansMat, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);

			int soruSayim = 0;
			int secenekSayim = 0;
			int xDegerim = 0;
			int yDegerim = 0;
			// X1..X2 and Y1..Y2 give the field's cell range; KARAKTER supplies one character per
			// option and must be at least as long as the option count.
			foreach (Alan alan in alanlar.ALANLAR) {
				
				char[] karakterlerim = alan.KARAKTER.ToCharArray ();
				xDegerim = alan.X1;
				yDegerim = alan.Y1;
				// DÜZ mode runs questions along the X range and options along the Y range; the
				// other mode swaps them. Example: X1 3, X2 7, Y1 0, Y2 4 in DÜZ mode gives 5
				// questions of 5 options.
				if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ) { // x di y 
					
					soruSayim = alan.X2 - alan.X1 + 1;
					secenekSayim = alan.Y2 - alan.Y1 + 1;
					
				} else {// alan_mode 1 ise y di x
					
					soruSayim = alan.Y2 - alan.Y1 + 1;
					secenekSayim = alan.X2 - alan.X1 + 1;
				}
				int sabit = 0;
				// artis and artis_x are the grid origin of this form type in the warped image, and
				// the multipliers below are the cell pitch.
				double artis = 218.6f;
				List<int> cevap = new List<int> ();
				int sayici = 0;
				double artis_x = 27.013f;
				for (int i=0; i<soruSayim; i++) {
				List<Point> ansPoint = new List<Point> ();
					for (int j=0; j<secenekSayim; j++) {

						int px_x = 0;
						int px_y = 0;

						if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ) {
							// Columns grow to the right and rows grow upward from artis. Example
							// in DÜZ mode with X1 2, Y1 0, first question, j 1: x = (int)(27.013 +
							// 24.5) = 51 and y = (int)(218.6 - 48) = 170.
							px_x = (int)(artis_x + (j + yDegerim) * 24.5f);
							px_y = (int)(artis - (sabit + xDegerim) * 24f);
						} else {
							px_x = (int)(artis_x + (sabit + yDegerim) * 24.5f);
							px_y = (int)(artis - (j + xDegerim) * 24f);
						}
						// This form type samples neighbours 3 pixels away; the smaller types use
						// 1.
						double[] rgb1 = ansMat.get (px_y, px_x + 3);
						double[] rgb2 = ansMat.get (px_y, px_x - 3);
						double[] rgb3 = ansMat.get (px_y, px_x);
						double[] rgb4 = ansMat.get (px_y + 3, px_x);
						double[] rgb5 = ansMat.get (px_y - 3, px_x);

						if (rgb1 [0] == Byte.MaxValue)
							sayici++;
						if (rgb2 [0] == Byte.MaxValue)
							sayici++;
						if (rgb3 [0] == Byte.MaxValue)
							sayici++;
						if (rgb4 [0] == Byte.MaxValue)
							sayici++;
						if (rgb5 [0] == Byte.MaxValue)
							sayici++;
						// Two of five samples at 255 are enough to count an option as marked. In
						// COKCEVAP mode unmarked options add -1 so that every option keeps its
						// place.
						if (sayici > 1) {
							ansPoint.Add (new Point (px_x, px_y));
							cevap.Add (j);
						} else if (alan.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP) {
							cevap.Add (-1);
						}
						
						sayici = 0;
						 
					}
					// One mark adds its character, none adds a space, several in TEKCEVAP mode add
					// '*'. In COKCEVAP mode each option adds its character or '0'; example with
					// KARAKTER "ABCDE" and marks at 1 and 3: "0B0D0".
					if (cevap.Count == 1) {
						alan.OKUNAN_DEGER += karakterlerim[cevap[0]];
					}
					else if (cevap.Count == 0) alan.OKUNAN_DEGER += " ";
					else if (alan.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP) alan.OKUNAN_DEGER += "*";
					else {
						foreach(int secenek in cevap) {
							if (secenek == -1) alan.OKUNAN_DEGER += "0";
						    else alan.OKUNAN_DEGER += karakterlerim[secenek];
						}
					}
					sonuc = alan.OKUNAN_DEGER;


					sabit++;
					cevap.Clear ();
					// One list per question, in question order, so KTT can find a question's marks
					// by index.
					alan.points.Add(ansPoint);
				}
			}
            ansMat.Dispose();
            yield return new WaitForSeconds(0.1f);
		}

		/// <summary>
		/// Same reading as Answers1 for form type 2, with origin (34.838, 217.698), pitch 16.97 by
		/// 17.63 and neighbours one pixel away.
		/// </summary>
		IEnumerator Answers2 (Mat outputMat, FMT alanlar)
		{
			string sonuc = string.Empty;

			Mat ansMat = new Mat (rgbaMat.width (), rgbaMat.height (), 0);
			outputMat.copyTo (ansMat);
			Imgproc.cvtColor (ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
			Imgproc.GaussianBlur (ansMat, ansMat, new Size (5, 5), 0, 0);
			int maxValue = 255;
			int blockSize = 61;
			int meanOffset = 10;

			Imgproc.adaptiveThreshold (ansMat, ansMat, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);

			int soruSayim = 0;
			int secenekSayim = 0;
			int xDegerim = 0;
			int yDegerim = 0;
			foreach (Alan alan in alanlar.ALANLAR) {
				
				char[] karakterlerim = alan.KARAKTER.ToCharArray ();
				xDegerim = alan.X1;
				yDegerim = alan.Y1;
				if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ) { // x di y 
					
					soruSayim = alan.X2 - alan.X1 + 1;
					secenekSayim = alan.Y2 - alan.Y1 + 1;
					
				} else {// alan_mode 1 ise y di x
					
					soruSayim = alan.Y2 - alan.Y1 + 1;
					secenekSayim = alan.X2 - alan.X1 + 1;
				}
				int sabit = 0;
				double artis = 217.698f;
				List<int> cevap = new List<int> ();
				int sayici = 0;
				double artis_x = 34.838f;
				for (int i=0; i<soruSayim; i++) {
                    List<Point> ansPoint = new List<Point>();
					for (int j=0; j<secenekSayim; j++) {
						
						int px_x = 0;
						int px_y = 0;
						
						if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ) {
							px_x = (int)(artis_x + (j + yDegerim) * 16.97f);
							px_y = (int)(artis - (sabit + xDegerim) * 17.63f);
						} else {
							px_x = (int)(artis_x + (sabit + yDegerim) * 16.97f);
							px_y = (int)(artis - (j + xDegerim) * 17.63f);
						}
						
						double[] rgb1 = ansMat.get (px_y, px_x + 1);
						double[] rgb2 = ansMat.get (px_y, px_x - 1);
						double[] rgb3 = ansMat.get (px_y, px_x);
						double[] rgb4 = ansMat.get (px_y + 1, px_x);
						double[] rgb5 = ansMat.get (px_y - 1, px_x);
						
						if (rgb1 [0] == Byte.MaxValue)
							sayici++;
						if (rgb2 [0] == Byte.MaxValue)
							sayici++;
						if (rgb3 [0] == Byte.MaxValue)
							sayici++;
						if (rgb4 [0] == Byte.MaxValue)
							sayici++;
						if (rgb5 [0] == Byte.MaxValue)
							sayici++;
						if (sayici> 1 ) {
							ansPoint.Add(new Point(px_x, px_y));
							cevap.Add (j);
						} else if (alan.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP) {
							cevap.Add (-1);
						}
						
						sayici = 0;
						
					}
					if (cevap.Count == 1) {
                        alan.OKUNAN_DEGER += karakterlerim[cevap[0]];
					}
					else if (cevap.Count == 0) alan.OKUNAN_DEGER += " ";
					else if (alan.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP) alan.OKUNAN_DEGER += "*";
					else {
						foreach(int secenek in cevap) {
							if (secenek == -1) alan.OKUNAN_DEGER += "0";
						    else alan.OKUNAN_DEGER += karakterlerim[secenek];
						}
					}
					sonuc = alan.OKUNAN_DEGER;
					
					
					sabit++;
					cevap.Clear ();
						alan.points.Add (ansPoint);
				}
			}
            ansMat.Dispose();
            yield return new WaitForSeconds(0.1f);
		}

		/// <summary>
		/// Same reading for form type 3, with origin (24.45, 225.3) and pitch 11.9 by 12.438. m and
		/// ansMat2 are copies that are only released.
		/// </summary>
		IEnumerator Answers3 (Mat outputMat, FMT alanlar)
		{
			string sonuc = string.Empty;
			
			Mat m = new Mat (outputMat.height(), outputMat.width(), CvType.CV_8UC4);
			outputMat.copyTo(m);

			Mat ansMat = new Mat (rgbaMat.width (), rgbaMat.height (), 0);
			outputMat.copyTo (ansMat);

			Mat ansMat2 = new Mat (rgbaMat.width (), rgbaMat.height (), 0);
			outputMat.copyTo (ansMat2);

			Imgproc.cvtColor (ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
			Imgproc.GaussianBlur (ansMat, ansMat, new Size (5, 5), 0, 0);
			int maxValue = 255;
			int blockSize = 61;
			int meanOffset = 10;

			Imgproc.adaptiveThreshold (ansMat, ansMat, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);
			
			int soruSayim = 0;
			int secenekSayim = 0;
			int xDegerim = 0;
			int yDegerim = 0;

			foreach (Alan alan in alanlar.ALANLAR) {
				
				char[] karakterlerim = alan.KARAKTER.ToCharArray ();
				xDegerim = alan.X1;
				yDegerim = alan.Y1;
				if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ) { // x di y 
					
					soruSayim = alan.X2 - alan.X1 + 1;
					secenekSayim = alan.Y2 - alan.Y1 + 1;
					
				} else {// alan_mode 1 ise y di x
					
					soruSayim = alan.Y2 - alan.Y1 + 1;
					secenekSayim = alan.X2 - alan.X1 + 1;
				}
				
                int sabit = 0;
                double artis = 225.3;
                List<int> cevap = new List<int>();
                int sayici = 0;
                double artis_x = 24.45f;
                for (int i = 0; i < soruSayim; i++)
                {
                    List<Point> ansPoint = new List<Point>();
                    for (int j = 0; j < secenekSayim; j++)
                    {
                        int px_x = 0;
                        int px_y = 0;

                        if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ)
                        {
                            px_x = (int)(artis_x + (j + yDegerim) * 11.9f);
                            px_y = (int)(artis - (sabit + xDegerim) * 12.438f);
                        }
                        else
                        {
                            px_x = (int)(artis_x + (sabit + yDegerim) * 11.9f);
                            px_y = (int)(artis - (j + xDegerim) * 12.438f);
                        }

                        double[] rgb1 = ansMat.get(px_y, px_x + 1);
                        double[] rgb2 = ansMat.get(px_y, px_x - 1);
                        double[] rgb3 = ansMat.get(px_y, px_x);
                        double[] rgb4 = ansMat.get(px_y + 1, px_x);
                        double[] rgb5 = ansMat.get(px_y - 1, px_x);

                        if (rgb1[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb2[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb3[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb4[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb5[0] == Byte.MaxValue)
                            sayici++;
                        if (sayici > 1)
                        {
                            ansPoint.Add(new Point(px_x, px_y));
                            cevap.Add(j);
                        }
                        else if (alan.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            cevap.Add(-1);
                        }

                        sayici = 0;

                    }
                    if (cevap.Count == 1)
                    {
                        alan.OKUNAN_DEGER += karakterlerim[cevap[0]];
                    }
                    else if (cevap.Count == 0) alan.OKUNAN_DEGER += " ";
                    else if (alan.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP) alan.OKUNAN_DEGER += "*";
                    else
                    {
                        foreach (int secenek in cevap)
                        {
                            if (secenek == -1) alan.OKUNAN_DEGER += "0";
                            else alan.OKUNAN_DEGER += karakterlerim[secenek];
                        }
                    }
                    sonuc = alan.OKUNAN_DEGER;


                    sabit++;
                    cevap.Clear();
                    alan.points.Add(ansPoint);
                }
            }
            m.Dispose();
            ansMat.Dispose();
            ansMat2.Dispose();
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Same reading for form type 4, with origin (22.013, 228.6) and pitch 9.078 by 9.438.
        /// </summary>
        IEnumerator Answers4(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;

            Mat m = new Mat(outputMat.height(), outputMat.width(), CvType.CV_8UC4);
            outputMat.copyTo(m);

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), 0);
            outputMat.copyTo(ansMat);

            Mat ansMat2 = new Mat(rgbaMat.width(), rgbaMat.height(), 0);
            outputMat.copyTo(ansMat2);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0, 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;

            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);

            int soruSayim = 0;
            int secenekSayim = 0;
            int xDegerim = 0;
            int yDegerim = 0;

            foreach (Alan alan in alanlar.ALANLAR)
            {

                char[] karakterlerim = alan.KARAKTER.ToCharArray();
                xDegerim = alan.X1;
                yDegerim = alan.Y1;
                if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ)
                { // x di y 

                    soruSayim = alan.X2 - alan.X1 + 1;
                    secenekSayim = alan.Y2 - alan.Y1 + 1;

                }
                else
                {// alan_mode 1 ise y di x

                    soruSayim = alan.Y2 - alan.Y1 + 1;
                    secenekSayim = alan.X2 - alan.X1 + 1;
                }

                int sabit = 0;
                double artis = 228.6f;
                List<int> cevap = new List<int>();
                int sayici = 0;
                double artis_x = 22.013f;
                for (int i = 0; i < soruSayim; i++)
                {
                    List<Point> ansPoint = new List<Point>();
                    for (int j = 0; j < secenekSayim; j++)
                    {
                        int px_x = 0;
                        int px_y = 0;

                        if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ)
                        {
                            px_x = (int)(artis_x + (j + yDegerim) * 9.078f);
                            px_y = (int)(artis - (sabit + xDegerim) * 9.438f);
                        }
                        else
                        {
                            px_x = (int)(artis_x + (sabit + yDegerim) * 9.078f);
                            px_y = (int)(artis - (j + xDegerim) * 9.438f);
                        }

                        double[] rgb1 = ansMat.get(px_y, px_x + 1);
                        double[] rgb2 = ansMat.get(px_y, px_x - 1);
                        double[] rgb3 = ansMat.get(px_y, px_x);
                        double[] rgb4 = ansMat.get(px_y + 1, px_x);
                        double[] rgb5 = ansMat.get(px_y - 1, px_x);

                        if (rgb1[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb2[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb3[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb4[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb5[0] == Byte.MaxValue)
                            sayici++;
                        if (sayici > 1)
                        {
                            ansPoint.Add(new Point(px_x, px_y));
                            cevap.Add(j);
                        }
                        else if (alan.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            cevap.Add(-1);
                        }

                        sayici = 0;

                    }
                    if (cevap.Count == 1)
                    {
                        alan.OKUNAN_DEGER += karakterlerim[cevap[0]];
                    }
                    else if (cevap.Count == 0) alan.OKUNAN_DEGER += " ";
                    else if (alan.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP) alan.OKUNAN_DEGER += "*";
                    else
                    {
                        foreach (int secenek in cevap)
                        {
                            if (secenek == -1) alan.OKUNAN_DEGER += "0";
                            else alan.OKUNAN_DEGER += karakterlerim[secenek];
                        }
                    }
                    sonuc = alan.OKUNAN_DEGER;


                    sabit++;
                    cevap.Clear();
                    alan.points.Add(ansPoint);
                }
            }
            m.Dispose();
            ansMat.Dispose();
            ansMat2.Dispose();
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Same reading for form type 5, with origin (16.2, 226.5) and the smallest pitch, 7.51 by
        /// 7.808.
        /// </summary>
        IEnumerator Answers5(Mat outputMat, FMT alanlar)
        {
            string sonuc = string.Empty;

            Mat m = new Mat(outputMat.height(), outputMat.width(), CvType.CV_8UC4);
            outputMat.copyTo(m);

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), 0);
            outputMat.copyTo(ansMat);

            Mat ansMat2 = new Mat(rgbaMat.width(), rgbaMat.height(), 0);
            outputMat.copyTo(ansMat2);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0, 0);
            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;

            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);

            int soruSayim = 0;
            int secenekSayim = 0;
            int xDegerim = 0;
            int yDegerim = 0;

            foreach (Alan alan in alanlar.ALANLAR)
            {

                char[] karakterlerim = alan.KARAKTER.ToCharArray();
                xDegerim = alan.X1;
                yDegerim = alan.Y1;
                if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ)
                { // x di y 

                    soruSayim = alan.X2 - alan.X1 + 1;
                    secenekSayim = alan.Y2 - alan.Y1 + 1;

                }
                else
                {// alan_mode 1 ise y di x

                    soruSayim = alan.Y2 - alan.Y1 + 1;
                    secenekSayim = alan.X2 - alan.X1 + 1;
                }

                int sabit = 0;
                double artis = 226.5f;
                List<int> cevap = new List<int>();
                int sayici = 0;
                double artis_x = 16.2f;
                for (int i = 0; i < soruSayim; i++)
                {
                    List<Point> ansPoint = new List<Point>();
                    for (int j = 0; j < secenekSayim; j++)
                    {
                        int px_x = 0;
                        int px_y = 0;

                        if (alan.ALAN_MODE == Alan.ALANMODE.DÜZ)
                        {
                            px_x = (int)(artis_x + (j + yDegerim) * 7.51f);
                            px_y = (int)(artis - (sabit + xDegerim) * 7.808f);
                        }
                        else
                        {
                            px_x = (int)(artis_x + (sabit + yDegerim) * 7.51f);
                            px_y = (int)(artis - (j + xDegerim) * 7.808f);
                        }

                        double[] rgb1 = ansMat.get(px_y, px_x + 1);
                        double[] rgb2 = ansMat.get(px_y, px_x - 1);
                        double[] rgb3 = ansMat.get(px_y, px_x);
                        double[] rgb4 = ansMat.get(px_y + 1, px_x);
                        double[] rgb5 = ansMat.get(px_y - 1, px_x);

                        if (rgb1[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb2[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb3[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb4[0] == Byte.MaxValue)
                            sayici++;
                        if (rgb5[0] == Byte.MaxValue)
                            sayici++;
                        if (sayici > 1)
                        {
                            ansPoint.Add(new Point(px_x, px_y));
                            cevap.Add(j);
                        }
                        else if (alan.CEVAP_MODE == Alan.CEVAPMODE.COKCEVAP)
                        {
                            cevap.Add(-1);
                        }

                        sayici = 0;

                    }
                    if (cevap.Count == 1)
                    {
                        alan.OKUNAN_DEGER += karakterlerim[cevap[0]];
                    }
                    else if (cevap.Count == 0) alan.OKUNAN_DEGER += " ";
                    else if (alan.CEVAP_MODE == Alan.CEVAPMODE.TEKCEVAP) alan.OKUNAN_DEGER += "*";
                    else
                    {
                        foreach (int secenek in cevap)
                        {
                            if (secenek == -1) alan.OKUNAN_DEGER += "0";
                            else alan.OKUNAN_DEGER += karakterlerim[secenek];
                        }
                    }
                    sonuc = alan.OKUNAN_DEGER;


                    sabit++;
                    cevap.Clear();
                    alan.points.Add(ansPoint);
                }
            }
            m.Dispose();
            ansMat.Dispose();
            ansMat2.Dispose();
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Scores every section of mydata.test from the fields that Answers read. For each section
        /// it joins the answers of the fields named in its formula, compares them with the answer
        /// key, counts right, wrong and blank answers, and draws green or red circles on outputMat
        /// at the marked points.
        /// </summary>
        IEnumerator KTT(Mat outputMat)
        {
            foreach (Bolum bolumler in mydata.test.testBolumler.Bolumlerim)
            {
                List<List<Point>> points = new List<List<Point>>();


                string[] formulItems;
                // The formula lists field indices joined by '+'. Example: "0+2" joins the answers
                // of ALANLAR[0] and ALANLAR[2] in that order, and their point lists too.
                if (bolumler.bolumCevapFormulu.Contains("+"))
                {
                    formulItems = bolumler.bolumCevapFormulu.Split('+');
                }
                else
                {
                    formulItems = new string[1];
                    formulItems[0] = bolumler.bolumCevapFormulu;
                }
                for (int i = 0; i < formulItems.Length; i++)
                {
                    try
                    {
                        // Each item must be a valid index into testFMT.ALANLAR.
                        int id = Int32.Parse(formulItems[i]);
                        bolumler.bolumOgrenciCevaplari += mydata.test.testFMT.ALANLAR[id].OKUNAN_DEGER;
                        points.AddRange(mydata.test.testFMT.ALANLAR[id].points);

                    }
                    catch (UnityException ce)
                    {
                        mText.text = ("Hata 1: " + ce);
                    }
                }

                // Only sections with bolumTipi 1 are scored; the others only collect their
                // answers.
                if (bolumler.bolumTipi == 1)
                {
                    char[] ca;
                    // Booklet "B" uses key B; any other value uses key A.
                    if(bolumler.bolumkitapcikTuru == "B") ca = bolumler.bolumCevapAnahtari_B.ToCharArray();
                    else ca = bolumler.bolumCevapAnahtari_A.ToCharArray();
                    char[] oc = bolumler.bolumOgrenciCevaplari.ToCharArray();
                    // Position i of the key, of the answers and of points must refer to the same
                    // question. That holds when every question adds one character, as in TEKCEVAP
                    // mode; answers and points must be at least as long as the key.
                    for (int i = 0; i < ca.Length; i++)
                    {
                        // Order matters: blank, then several marks, then an exact match, and only
                        // then the special key letters. A blank never counts as wrong, and '*'
                        // circles every mark in red.
                        if (oc[i] == ' ') bolumler.bolumBos += 1;
                        else if (oc[i] == '*')
                        {
                            bolumler.bolumYanlis += 1;
                            List<Point> listem = points[i];
                            foreach (Point pw in listem)
                            {
                                Imgproc.circle(outputMat, pw, circleSize, colorRed, 1);
                            }
                        }
                        else if (ca[i] == oc[i])
                        {
                            // An exact match gets a green circle at the question's first marked
                            // point.
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if (ca[i] == 'X') continue;
                        else if (ca[i] == 'H')
                        {
                            // Key 'H' accepts any single mark.
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);            
                        }
                        else if ((ca[i] == 'M') && (oc[i] == 'A' || oc[i] == 'B'))
                        {
                            // Letter keys accept one of two options: M is A or B, N A or C, P A or
                            // D, R A or E, S B or C, T B or D, U B or E, V C or D, Y C or E, Z D
                            // or E.
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'N') && (oc[i] == 'A' || oc[i] == 'C'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'P') && (oc[i] == 'A' || oc[i] == 'D'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'R') && (oc[i] == 'A' || oc[i] == 'E'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'S') && (oc[i] == 'B' || oc[i] == 'C'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'T') && (oc[i] == 'B' || oc[i] == 'D'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'U') && (oc[i] == 'B' || oc[i] == 'E'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'V') && (oc[i] == 'C' || oc[i] == 'D'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'Y') && (oc[i] == 'C' || oc[i] == 'E'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else if ((ca[i] == 'Z') && (oc[i] == 'D' || oc[i] == 'E'))
                        {
                            bolumler.bolumDogru += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, new Scalar(0, 255, 0, 255), 1);
                        }
                        else
                        {
                            // Any other single mark is wrong and circled in red. Example: 10 right
                            // and 3 wrong give a net of 10 - 3/4 = 9.25.
                            bolumler.bolumYanlis += 1;
                            Imgproc.circle(outputMat, points[i][0], circleSize, colorRed, 1);
                        }
                    }
                    // Four wrong answers take one correct answer away, as FormYGS counts nets.
                    bolumler.bolumNet = bolumler.bolumDogru - bolumler.bolumYanlis / 4f;
                }
            }
             // All scoring is finished before this wait, which is why Update can use the totals
             // right after starting the coroutine.
             yield return new WaitForSeconds(2f);
        }

        /// <summary>
        /// Reads a fixed 32-column by 24-row grid with the form type 4 origin and pitch, using a
        /// stricter four-of-five test. It counts right, wrong and blank per column into local
        /// totals.
        /// </summary>
        IEnumerator Answers6(Mat outputMat)
        {
            int dogru = 0;
            int yanlis = 0;
            int bos = 0;

            Mat m = new Mat(outputMat.height(), outputMat.width(), CvType.CV_8UC4);
            outputMat.copyTo(m);

            Mat ansMat = new Mat(rgbaMat.width(), rgbaMat.height(), 0);
            outputMat.copyTo(ansMat);

            Mat ansMat2 = new Mat(rgbaMat.width(), rgbaMat.height(), 0);
            outputMat.copyTo(ansMat2);

            Imgproc.cvtColor(ansMat, ansMat, Imgproc.COLOR_RGBA2GRAY);
            Imgproc.GaussianBlur(ansMat, ansMat, new Size(5, 5), 0, 0);

            int maxValue = 255;
            int blockSize = 61;
            int meanOffset = 10;

            Imgproc.adaptiveThreshold(ansMat, ansMat, maxValue, 0, Imgproc.THRESH_BINARY, blockSize, meanOffset);

            char[] dogruCevaplari =    "ABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDEABCDE".ToCharArray();
            int kacinciSoru = 0;
            int soruSayisi = dogruCevaplari.Length;
            int secenekSayisi = 24;
            char[] ogrenciCevaplari1 = new char[40];
            char[] ogrenciCevaplari2 = new char[45];
            char[] ogrenciCevaplari3 = new char[40];
            char[] ogrenciCevaplari4 = new char[40];
            int sinavId = 0;
            int rakam = 0;

            int sabit = 0;
            double artis = 228.6f;
            int cevap = 0;
            int sayici = 0;
            double artis_x = 22.013f;
            List<Point> ansPoint = new List<Point>();
            soruSayisi = 32;
            for (int i = 0; i < soruSayisi; i++)
            {
                for (int j = 0; j < secenekSayisi; j++)
                {
                    // Here the column moves with sabit and the row with j, so each outer pass is
                    // one column read from the bottom up.
                    int px_x = (int)(artis_x + (sabit * 9.078f));
                    int px_y = (int)(artis - (j * 9.438f));

                    double[] rgb1 = ansMat.get(px_y, px_x + 1);
                    double[] rgb2 = ansMat.get(px_y, px_x - 1);
                    double[] rgb3 = ansMat.get(px_y, px_x);
                    double[] rgb4 = ansMat.get(px_y + 1, px_x);
                    double[] rgb5 = ansMat.get(px_y - 1, px_x);

                    if (rgb1[0] == Byte.MaxValue) sayici++;
                    if (rgb2[0] == Byte.MaxValue) sayici++;
                    if (rgb3[0] == Byte.MaxValue) sayici++;
                    if (rgb4[0] == Byte.MaxValue) sayici++;
                    if (rgb5[0] == Byte.MaxValue) sayici++;
                    // cevap keeps the last marked row of the column, while ansPoint collects every
                    // marked one.
                    if (sayici > 3)
                    {
                        ansPoint.Add(new Point(px_x, px_y));
                        cevap = j;
                    }
                    sayici = 0;
                }

                // Turns the row index into a digit: 0 to 8 become 1 to 9 and 9 becomes 0. Example:
                // cevap 3 gives 4.
                rakam = cevap + 1;
                if (cevap == 9) rakam = 0;

                // Exactly one mark is compared, none counts as blank, and several count as wrong
                // with '*'.
                if (ansPoint.Count == 1)
                {
                    if (ogrenciCevaplari1[i] == dogruCevaplari[i]) dogru++;
                    else yanlis++;
                }
                else if (ansPoint.Count == 0)
                {
                    ogrenciCevaplari1[i] = ' ';
                    bos++;
                }
                else
                {
                    yanlis++;
                    ogrenciCevaplari1[i] = '*';
                    foreach (Point p in ansPoint)
                    {
                    }
                }
                sabit++;
                ansPoint.Clear();
            }
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Unity calls this when the component is disabled, and the class calls it directly to stop
        /// the camera after a result.
        /// </summary>
        void OnDisable ()
        {
            webCamTexture.Stop();
        }
        
        /// <summary>
        /// Returns to the scene at build index 0.
        /// </summary>
        public void OnBackButton ()
        {
            UnityEngine.Application.LoadLevel(0);
        }

		/// <summary>
		/// Starts a new search: the camera resumes, the marker search is switched on, cv is hidden
		/// and a searching message is shown.
		/// </summary>
		public void OnNewButton ()
		{
            webCamTexture.Play();
			mydata.yeniOptik = true;
			cv.alpha = 0;
			mText.text = "Optik aranıyor...";
		}

        /// <summary>
        /// Opens the scoring scene when mydata.Ogrenci is true and the exams scene otherwise,
        /// picked by test type; other types do nothing.
        /// </summary>
        public void OnResultButton()
        {
            if (mydata.test.testTipi == "YGS")
            {
                if (mydata.Ogrenci)
                {
                    SceneManager.LoadScene("YgsPuanlama");
                }
                else
                {
                    SceneManager.LoadScene("YgsSinavlar");
                }
            }
            else if (mydata.test.testTipi == "KTT")
            {
                if (mydata.Ogrenci)
                {
                    SceneManager.LoadScene("kttPuanlama");
                }
                else
                {
                    SceneManager.LoadScene("kttSinavlar");
                }
            }
        }

		/// <summary>
		/// Stops the camera and shows the last warped result on the quad.
		/// </summary>
		public void OnChangeCameraButton ()
		{
			OnDisable ();

			gameObject.GetComponent<Renderer> ().material.mainTexture = resultImage;
		}

		/// <summary>
		/// Returns a path under Resources with a .jpg ending: under persistentDataPath on Android
		/// and dataPath elsewhere. Example: name "a" on Android gives persistentDataPath +
		/// "/Resources/a.jpg".
		/// </summary>
		private string saveImage (string name, Texture2D myImage)
		{
			string path = string.Empty;
			byte[] bytes = myImage.EncodeToPNG ();
			if (Application.platform == RuntimePlatform.Android) {
				path = Application.persistentDataPath + "/Resources/" + name + ".jpg";
			} else {
				path = Application.dataPath + "/Resources/" + name + ".jpg";
			}
			return path;
		}
		
		public void TestNoOku (string binaryCode, Mat outputMat)
		{
			// Parses the string as base 2, so "101" gives 5; characters other than 0 and 1 make
			// Convert throw a FormatException.
			int binaryCode2 = Convert.ToInt32(binaryCode,2);
			TestType testType = new TestType ();
			FMT toplamFMT = new FMT ();

			toplamFMT.ALANLAR.Add (testType.alan);
			
			// The chosen Answers coroutine does its reading before its first yield, so the read
			// value below is already filled.
			Answers(outputMat, toplamFMT, testType.formTipi);
			
			string okunanKod = toplamFMT.ALANLAR [0].OKUNAN_DEGER;
		}
		
		/// <summary>
		/// Picks the reader for form types 1 to 5 and the circle radius that KTT uses on that
		/// layout. Any other type starts nothing and keeps the previous circleSize.
		/// </summary>
		public void Answers (Mat outputMat, FMT alanlar, int optikTipi)
		{
			switch (optikTipi) {
			case 1:
				StartCoroutine (Answers1(outputMat, alanlar));
				circleSize = 7;
				break;
			case 2:
				StartCoroutine (Answers2(outputMat, alanlar));
				circleSize = 6;
				break;
			case 3:
				StartCoroutine (Answers3(outputMat, alanlar));
				circleSize = 5;
				break;
			case 4:
				StartCoroutine (Answers4(outputMat, alanlar));
				circleSize = 3;
				break;
			case 5:
				StartCoroutine (Answers5(outputMat, alanlar));
				circleSize = 2;
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// Joins the answers of all sections and returns true only when the three most recent
		/// stored reads equal it; otherwise it stores the read and returns false. Starting from an
		/// empty history, three equal reads are stored and the fourth returns true and clears the
		/// history. A differing read in between means three more equal reads are needed.
		/// </summary>
		public bool kontrol(Test test) {
            string okunan = string.Empty;
            foreach(Bolum bolum in test.testBolumler.Bolumlerim){
                    okunan += bolum.bolumOgrenciCevaplari;
            }
            if(mydata.oncekiSonuclar.Count >= 3){
                 if((mydata.oncekiSonuclar[mydata.oncekiSonuclar.Count - 1] == okunan) && (mydata.oncekiSonuclar[mydata.oncekiSonuclar.Count - 2] == okunan) && (mydata.oncekiSonuclar[mydata.oncekiSonuclar.Count - 3] == okunan)){
                     mydata.oncekiSonuclar.Clear();
                     return true;    
                 }else{
                 mydata.oncekiSonuclar.Add(okunan);
                 return false;    
                 }    
            }else{
            mydata.oncekiSonuclar.Add(okunan);  
            return false;  
            }  
        }
	}
}
