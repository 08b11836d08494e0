#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using SynelixTools;


#endregion


namespace MyWeight
	{
	/// <summary>
	/// Week items for each individual Date are holding in this class. <para />
	/// </summary>
	public class WeeksResultsItem
		{
		#region Members

		public DateTime Date = new DateTime();
		public float WeightMon = 0.0F;
		public float WeightTue = 0.0F;
		public float WeightWed = 0.0F;
		public float WeightThu = 0.0F;
		public float WeightFri = 0.0F;
		public float WeightSat = 0.0F;
		public float WeightSun = 0.0F;

		#endregion


		#region Constructors

		public WeeksResultsItem(DateTime date)
			{
			Date = date;
			}

		#endregion


		#region Methods

		#endregion
		}


	/// <summary>
	/// Chart data items for each individual Date are holding in this class. <para />
	/// Date: Date of measurement. <para />
	/// Weight: Weight in choosen units. <para />
	/// Height: Height in choosen units. <para />
	/// BMI: Body Mass Index. <para />
	/// </summary>
	public class ChartDataItem
		{
		#region Members

		public DateTime Date = new DateTime();
		public float Weight = 0.0F;
		public float Height = 0.0F;
		public float BMI = 0.0F;
		public float ExpectedWeightMin = 0.0F;
		public float ExpectedWeightMax = 0.0F;

		#endregion


		#region Constructors

		public ChartDataItem(DateTime date, float weight, float height, float bmi, float expectedWeightMin, float expectedWeightMax)
			{
			Date = date;
			Weight = weight;
			Height = height;
			BMI = bmi;
			ExpectedWeightMin = expectedWeightMin;
			ExpectedWeightMax = expectedWeightMax;
			}

		/// <summary>
		/// DrawChart collects copies made here, so its working list shares no items with _ListCDI.
		/// </summary>
		public ChartDataItem(ChartDataItem cdi)
			{
			Date = cdi.Date;
			Weight = cdi.Weight;
			Height = cdi.Height;
			BMI = cdi.BMI;
			ExpectedWeightMin = cdi.ExpectedWeightMin;
			ExpectedWeightMax = cdi.ExpectedWeightMax;
			}

		#endregion


		#region Methods

		#endregion
		}
	
	
	/// <summary>
	/// All data from the data file are read and parsed to the ChartDataCollection class.
	/// </summary>
	public class ChartDataCollection
		{
		#region Constructors

		public ChartDataCollection(DataFile df)
			{
			GenerateData(df);
			}

		#endregion
		
		
		#region Properties

		/// <summary>
		/// Get last date for record.
		/// </summary>
		public DateTime LastRecordDate
			{
			get
				{
				// With no items, today's date is returned so callers still get an end date.
				if ( _ListCDI.Count == 0 ) return DateTime.Now.Date;
				return _ListCDI[_ListCDI.Count - 1].Date;
				}
			}

		#endregion
		
		
		#region Members

		private List<ChartDataItem> _ListCDI = new List<ChartDataItem>();
		
		#endregion
		
		
		#region Methods

		/// <summary>
		/// Fills _ListCDI with one item per calendar day, from the first record to the last.
		/// Records are taken in list order. A record dated more than one day after the previous one
		/// gets the missing days filled in between.
		/// </summary>
		private void GenerateData(DataFile df)
			{
			EUnits eu = df.Profile.Units;
			BMIRangeCollection brc = new BMIRangeCollection();

			ChartDataItem lastCDI = null;

			// With fewer than two records nothing is built, so the list stays empty and DrawChart
			// shows only its no-data warning.
			if ( df.Records.Count < 2 ) return;

			for ( int i = 0; i < df.Records.Count; i++ )
				{
				WeightRecordItem wri = df.Records[i];

				if ( i > 0 )
					{
					// lastCDI is set at the end of every pass, so it is never null once i > 0.
					TimeSpan ts = wri.Date - lastCDI.Date;
					// Gaps are filled by straight-line interpolation of weight and height.
					// Example: 80.0 on day 1 and 77.0 on day 4 give ts.Days 3 and weightStep -1.0,
					// and so filler items of 79.0 on day 2 and 78.0 on day 3. BMI and the expected
					// range are recomputed for each filler day, with the age taken at that day.
					if ( ts.Days > 1 )
						{
						float weightStep = (wri.WeightInUnits(eu) - lastCDI.Weight) / ts.Days;
						float heightStep = (wri.HeightInUnits(eu) - lastCDI.Height) / ts.Days;
						for ( int j = 1; j < ts.Days; j++ )
							{
							float weight = lastCDI.Weight + j * weightStep;
							float height = lastCDI.Height + j * heightStep;
							DateTime date = lastCDI.Date.AddDays(j);
							ChartDataItem newCDI = new ChartDataItem(date, weight, height,
								BMIRangeCollection.CalculateBMI(height, weight, eu),
								brc.ExpectedWeightMin(height, Tools.AgeInMonths(df.Profile.BirthDay, date), df.Profile.SexFemale, eu),
								brc.ExpectedWeightMax(height, Tools.AgeInMonths(df.Profile.BirthDay, date), df.Profile.SexFemale, eu));
							_ListCDI.Add(newCDI);
							}
						}
					}

				lastCDI = new ChartDataItem(wri.Date, wri.WeightInUnits(eu), wri.HeightInUnits(eu),
					BMIRangeCollection.CalculateBMI(wri.HeightInUnits(eu), wri.WeightInUnits(eu), eu),
					brc.ExpectedWeightMin(wri.HeightInUnits(eu), Tools.AgeInMonths(df.Profile.BirthDay, wri.Date), df.Profile.SexFemale, eu),
					brc.ExpectedWeightMax(wri.HeightInUnits(eu), Tools.AgeInMonths(df.Profile.BirthDay, wri.Date), df.Profile.SexFemale, eu));
				_ListCDI.Add(lastCDI);
				}
			}
		
		/// <summary>
		/// Draw chart from filtered data.
		/// </summary>
		/// <param name="g">Reference to Graphics device.</param>
		/// <param name="realScreenHeight">Height of screen without any menu items.</param>
		/// <param name="realScreenWidth">Width of screen.</param>
		/// <param name="startDate">Start date for data filtering</param>
		/// <param name="stopDate">Stop date for data filtering</param>
		/// <param name="orient">Screen orientation (Portrait, Landscape)</param>
		public void DrawChart(Graphics g, int realScreenHeight, int realScreenWidth, DateTime startDate, DateTime stopDate, GraphicsTools.EOrientation orient)
			{
			// graphic backend
			GraphicsTools c = new GraphicsTools(g, realScreenHeight, realScreenWidth, orient);

			// locals
			float minV = 1000.0F;
			float maxV = 0.0F;
			float minRange = 1000.0F;
			float maxRange = 0.0F;
			float minRangeRange = 1000.0F;
			float maxRangeRange = 0.0F;
			List<ChartDataItem> tempListCDI = new List<ChartDataItem>();

			foreach ( ChartDataItem cdi in _ListCDI )
				{
				// Both bounds are inclusive. Besides the weights, the lowest and highest values of
				// both expected-range edges are tracked for scaling.
				if ( cdi.Date >= startDate && cdi.Date <= stopDate )
					{
					tempListCDI.Add(new ChartDataItem(cdi));
					if ( cdi.Weight > maxV ) maxV = cdi.Weight;
					if ( cdi.Weight < minV ) minV = cdi.Weight;
					if ( cdi.ExpectedWeightMin > maxRange ) maxRange = cdi.ExpectedWeightMin;
					if ( cdi.ExpectedWeightMin < minRange ) minRange = cdi.ExpectedWeightMin;
					if ( cdi.ExpectedWeightMax > maxRangeRange ) maxRangeRange = cdi.ExpectedWeightMax;
					if ( cdi.ExpectedWeightMax < minRangeRange ) minRangeRange = cdi.ExpectedWeightMax;
					}
				}

			// A line needs at least two points; with fewer, only the warning is drawn.
			if ( tempListCDI.Count < 2 )
				{
				c.DrawText(MyWeight.Properties.Resources.GeneralWarningCaption, System.Drawing.Color.Red, 20, c.Height - 20, 0.0F);
				c.DrawText(MyWeight.Properties.Resources.FormResultsNoDataChart, System.Drawing.Color.Red, 20, c.Height - 40, 0.0F);
				return;
				}

			// calculation of range
			if ( maxRangeRange > maxV ) maxV = maxRangeRange;
			// The span is widened at both ends so the expected-weight band shows together with the
			// recorded weights.
			if ( minRange < minV ) minV = minRange;

			// pretty view
			maxV = (int) maxV + 2;
			// maxV gains 2 and minV loses 1 after truncation, and minV never goes below zero.
			// Example: weights 71.4 to 78.9 give 70 to 80, a range of 10.
			minV = (int) minV - 1;
			if ( minV < 0.0F ) minV = 0.0F;

			// number of values
			int range = (int) maxV - (int) minV;

			// normalization for pretty view
			int normalizedRange = 0;
			// The range is rounded up to 5, 10 or the next multiple of 20, up to 580. Example: 13
			// becomes 20. A range above 580 is left as it is.
			if ( range <= 5 ) normalizedRange = 5;
			else if ( range <= 10 ) normalizedRange = 10;
			else
				{
				for ( int i = 1; i < 30; i++ )
					{
					if ( range <= i * 20 )
						{
						normalizedRange = i * 20;
						break;
						}
					}
				}
			// Grows the span one unit at a time, alternating between top and bottom; the bottom
			// moves only while above zero. Example: 13 growing to 20 raises maxV by 4 and lowers
			// minV by 3.
			bool smax = true;
			while ( range < normalizedRange )
				{
				if ( smax == false && minV > 0.0F )
					{
					minV--;
					range++;
					smax = true;
					}
				else
					{
					maxV++;
					range++;
					smax = false;
					}

				}

			// for pretty view of big numbers
			if ((int)(minV / 2) * 2 != minV)
				{
				// Shifting both ends keeps the range and makes an odd minV even. Example: 71..91
				// becomes 70..90.
				minV--;
				maxV--;
				}

			// calculation of scale
			float yFactor = c.GetYFactor(range);

			// create actual value
			List<GraphicsTools.CustomPoint> cpl = new List<GraphicsTools.CustomPoint>();
			List<GraphicsTools.CustomPoint[]> cpArrayList = new List<GraphicsTools.CustomPoint[]>();
			int xStep = 1;
			// Points are spread over the full width. When there are more days than pixels, several
			// days truncate to the same X.
			float xFactor = xStep * c.GetXFactor(tempListCDI.Count - 1);
			for ( int i = 0; i < tempListCDI.Count; i++ )
				{
				cpl.Add(new GraphicsTools.CustomPoint((int) (xFactor * i),
					(int) ((tempListCDI[i].Weight - minV) * yFactor)));
				GraphicsTools.CustomPoint[] ptsArray = new GraphicsTools.CustomPoint[2];
				ptsArray[0] = new GraphicsTools.CustomPoint((int) (xFactor * i),
					(int) ((tempListCDI[i].ExpectedWeightMin - minV) * yFactor));
				ptsArray[1] = new GraphicsTools.CustomPoint((int) (xFactor * i),
					(int) ((tempListCDI[i].ExpectedWeightMax - minV) * yFactor));
				cpArrayList.Add(ptsArray);
				}

			// filter redundant points
			float avg = 0.0F;
			int count = 1;
			int lastX = -1;
			// Each run of points with equal X gets its mean Y written into the run's last point;
			// the final run is closed after the loop. Assigning to cpl[i - 1].Y compiles only
			// because CustomPoint is a reference type.
			for ( int i = 0; i < cpl.Count; i++ )
				{
				if ( cpl[i].X == lastX )
					{
					count++;
					avg += cpl[i].Y;
					}
				else
					{
					if ( i > 0 ) cpl[i - 1].Y = (int)(avg / count);
					count = 1;
					avg = cpl[i].Y;
					lastX = cpl[i].X;
					}
				}
			cpl[cpl.Count - 1].Y = (int)(avg / count);
			lastX = -1;
			// Walks backwards so RemoveAt does not shift indices still to be visited; afterwards
			// each X appears once.
			for ( int i = cpl.Count-1; i >= 0; i-- )
				{
				if ( cpl[i].X == lastX ) cpl.RemoveAt(i);
				else lastX = cpl[i].X;
				}

			// filter redundant points
			int avgMin = 0;
			int avgMax = 0;
			count = 1;
			lastX = -1;
			// Same treatment for the expected-range pairs, with integer averages.
			for ( int i = 0; i < cpArrayList.Count; i++ )
				{
				if ( cpArrayList[i][0].X == lastX )
					{
					count++;
					avgMin += cpArrayList[i][0].Y;
					avgMax += cpArrayList[i][1].Y;
					}
				else
					{
					if ( i > 0 )
						{
						cpArrayList[i - 1][0].Y = avgMin / count;
						cpArrayList[i - 1][1].Y = avgMax / count;
						}
					count = 1;
					avgMin = cpArrayList[i][0].Y;
					avgMax = cpArrayList[i][1].Y;
					lastX = cpArrayList[i][0].X;
					}
				}
			cpArrayList[cpArrayList.Count - 1][0].Y = avgMin / count;
			cpArrayList[cpArrayList.Count - 1][1].Y = avgMax / count;
			lastX = -1;
			for ( int i = cpArrayList.Count - 1; i >= 0; i-- )
				{
				if ( cpArrayList[i][0].X == lastX ) cpArrayList.RemoveAt(i);
				else lastX = cpArrayList[i][0].X;
				}

			// original waveform
			c.DrawRangeOpenPolygon(cpArrayList, System.Drawing.Color.LightGreen);

			// new x-axe value calculation
			// Grid columns follow the number of day intervals up to 31; longer periods get 30
			// columns.
			float xFactorChart = xStep * c.GetXFactor(tempListCDI.Count - 1 <= 31 ? tempListCDI.Count - 1 : 30);

			// number of y axe parts
			int yDivisor = range < 10 ? 10 : 20;
			// partitioning + interpolation
			float yNumOfParts = (float)range / yDivisor;
			// Ten parts for a range under 10, twenty otherwise. Example: minV 70 and range 20 give
			// parts of 1.0 and labels 71 to 90, with the first label left blank.
			string[] yTextValues = new string[yDivisor];
			for ( int i = 0; i < yTextValues.Length; i++ )
				{
				yTextValues[i] = (((i + 1) * yNumOfParts) + minV).ToString();
				}
			yTextValues[0] = "";
			// final part
			float yFactorChart = yNumOfParts * yFactor;

			// draw
			c.DrawGridLines(xFactorChart, yFactorChart);
			// The axes go over the band and grid, and the weight line, drawn last, goes over
			// everything.
			c.DrawAxeY(yFactorChart, yTextValues);
			c.DrawAxeX(xFactorChart, null);

			DateTime firstDate = tempListCDI[0].Date;
			c.DrawText(firstDate.ToString("yyyy-MM-dd"), Color.Red, 5, 10, 45.0F);
			DateTime lastDate = tempListCDI[tempListCDI.Count - 1].Date;
			c.DrawText(lastDate.ToString("yyyy-MM-dd"), Color.Red, c.Width - 15, 5, 90.0F);

			// draw waveform
			c.DrawPolygon(cpl, Color.Blue, false);
			}
		
		/// <summary>
		/// For individual x axis for each graph type is calculation (Weight, BMI)
		/// </summary>
		/// <param name="x">screen X for axe X</param>
		/// <param name="size">size of axe in pixels</param>
		/// <param name="count">count of elements in datagroup</param>
		/// <returns></returns>
		private int GetIndexForAxeX(int x, int size, int count)
			{
			// Maps screen x to a data index. An index is returned only at the pixel nearest its
			// position; every other x, and any case with count < 2 or count > size, gives -1.
			if ( count > 1 )
				{
				if ( count <= size )
					{
					if ( x == 0 ) return 0;
					if ( x >= size - 1 ) return count - 1;
					// Pixels per index. Example: size 101 and count 11 give 10, so x 30 returns 3
					// and x 31 returns -1.
					float factor = ((float)(size - 1)) / (count - 1);

					float first = (x - 1) / factor;
					float second = x / factor;
					float third = (x + 1) / factor;

					float fourth = (int)Math.Round(second, 0);

					first = Math.Abs(first - fourth);
					second = Math.Abs(second - fourth);
					third = Math.Abs(third - fourth);

					if ( first > second && third > second )
						{
						return (int)fourth;
						}
					}
				}
			return -1;		// index of data doesn't exist
			}
		
		#endregion
		}
	}
