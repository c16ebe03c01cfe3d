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
			string[,] _LoadText = SplitCsvGrid(CsvText.text);
			//戻り値を返す
			return _LoadText;
		}
		
		///<summary>
		///csv内のテキストを改行～"(ダブルクォート)+カンマ"で区切って二次元配列に入れる
		///</summary>
		private static string[,] SplitCsvGrid(string csvText)
		{
			//改行を区切り文字として行を要素とした配列を生成
			string[] lines = csvText.Split("\n"[0]);
			
			//2行目の要素数から列数を求める
			int widthBuf = 0;
			// Only the second line sets the column count, because the loop breaks after one pass.
			for(int iCounter = 1; iCounter < lines.Length; iCounter++)
			{
				string[] row = SplitCsvLine( lines[iCounter] );
				widthBuf = Mathf.Max(widthBuf, row.Length);
				break;
			}
			
			//二次元配列宣言
			string[,] outputGrid = new string[ lines.Length - 1, widthBuf - 1];
			
			//行ごとに読み込み
			for(int y = 0; y < lines.Length - 1; y++)
			{
				//行をカンマで区切り配列にする
				string[] row = SplitCsvLine(lines[y]);
				
				//各列を二次元配列の"y"にセット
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
			//C#の正規表現で一行ごとに[], "", ""を区切る
			return(from System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)", System.Text.RegularExpressions.RegexOptions.ExplicitCapture) select m.Groups[1].Value).ToArray();
		}
	}
}
