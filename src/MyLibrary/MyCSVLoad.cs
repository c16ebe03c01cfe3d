namespace MyLibrary
{
	using UnityEngine;
	using System;
	using System.Linq;
	using System.Text.RegularExpressions;

	public class MyCSVLoad : MonoBehaviour {
		
		///<summary>
		///TextAssetでインポートする際のCSVロード実行メソッド
		///</summary>
		public static string[,] CSVLoad(TextAsset CsvText, bool DebugFlg = false)
		{
			//CSVロード
			return SplitCsvGrid(CsvText.text);
		}
		
		///<summary>
		///csv内のテキストを改行～"(ダブルクォート)+カンマ"で区切って二次元配列に入れる
		///</summary>
		private static string[,] SplitCsvGrid(string csvText)
		{
			//改行を区切り文字として行を要素とした配列を生成
			// CR and the final newline are dropped, so CRLF and LF files, with or without the final
			// newline, give the same lines.
			string[] lines = csvText.Replace("\r", "").TrimEnd('\n').Split("\n"[0]);
			
			//全行の最大要素数から列数を求める
			int widthBuf = 0;
			for(int iCounter = 0; iCounter < lines.Length; iCounter++)
			{
				string[] row = SplitCsvLine( lines[iCounter] );
				widthBuf = Mathf.Max(widthBuf, row.Length);
			}
			
			//二次元配列宣言
			string[,] outputGrid = new string[ lines.Length, widthBuf - 1];
			
			//行ごとに読み込み
			for(int y = 0; y < lines.Length; y++)
			{
				//行をカンマで区切り配列にする
				string[] row = SplitCsvLine(lines[y]);
				
				//各列を二次元配列の"y"にセット (最後の要素は行末の空要素)
				for (int x = 0; x < row.Length - 1; x++)
				{
					// Rows start at line 0, so the header row is included in the result.
					outputGrid[ y, x] = row[x];
					//ダブルクォートをクォートに変換
					outputGrid[ y, x] = outputGrid[ y, x].Replace("\"\"", "\"");
				}
			}
			
			//二次元配列をリターン
			return outputGrid;
		}
		
		///<summary>
		///CSV1行を"(ダブルクォート)+カンマ"で区切って配列に入れる
		///</summary>
		private static string[] SplitCsvLine(string line)
		{
			//C#の正規表現で一行ごとに[], "", ""を区切る (行末も空要素1つ)
			return(from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line, @"(((?<x>(?=[,\r\n]|$))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)", System.Text.RegularExpressions.RegexOptions.ExplicitCapture) select m.Groups[1].Value).ToArray();
		}
	}
}
