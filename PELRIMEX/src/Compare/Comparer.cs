/*
 * Sorting comparers for paths, file names, grid rows, picture metadata and encodings. Most of them
 * use API.Compare.StrCmpLogicalW for string comparison, either as the whole ordering or as a
 * tie-break. The path comparers split on Ch.DS and compare segment by segment, so depth decides
 * the order once the shared leading segments match. The date, size and type picture comparers
 * order by one key and break ties by name in the same direction. Each descending comparer gets its
 * order by swapping the arguments or the returned signs.
 */
namespace PELRIMEX.Compare { using System;using System.Collections.Generic;using System.IO;using PELRIMEX.API;using PELRIMEX.IO;
public sealed class FilePathAscendingComparer:IComparer<string>{
internal static char[]Sep=new char[]{Ch.DS};
public int Compare(string x,string y){
	string[]xSegments=x.Split(Sep,Str.RemEmpty);
	string[]ySegments=y.Split(Sep,Str.RemEmpty);
	int i,c,len1=xSegments.Length,len2=ySegments.Length;
	if(len1==len2){
		// When both paths have the same depth, the first differing segment decides, and fully
		// identical segments give 0.
		for(i=0,c=xSegments.Length;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return 0;
	}
	else if(len1<len2){
		// Only the segments before the last one of the shorter path are compared. For example,
		// a\z.txt against a\b\c.txt compares just a, finds it equal and returns -1, which puts the
		// shallower file first whatever its name.
		for(i=0,c=xSegments.Length-1;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return -1;
	}
	else{
		// This is the mirror case, with x deeper: when the compared leading segments match, x
		// sorts after y.
		for(i=0,c=ySegments.Length-1;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return 1;
	}
}}

public sealed class GridRowStringAscendingComparer:System.Collections.IComparer{
readonly int ColumnIndex;
public GridRowStringAscendingComparer(int columnIndex){
	ColumnIndex=columnIndex;
}
public int Compare(object x,object y){
	// Both objects are cast to DataGridViewRow, and the ToString of the cell Value at ColumnIndex
	// is compared, so a null Value throws. The non-generic IComparer is the form that
	// DataGridView.Sort accepts.
	return API.Compare.StrCmpLogicalW(((System.Windows.Forms.DataGridViewRow)x).Cells[ColumnIndex].Value.ToString(),((System.Windows.Forms.DataGridViewRow)y).Cells[ColumnIndex].Value.ToString());
}}

public sealed class FileNameDescendingComparer:IComparer<string>{
public int Compare(string x,string y){
	// Only the name part from Paths.GetName is compared. Passing y before x reverses the ascending
	// order.
	return API.Compare.StrCmpLogicalW(Paths.GetName(y),Paths.GetName(x));
}}

public sealed class FileNameAscendingComparer:IComparer<string>{
public int Compare(string x,string y){
	return API.Compare.StrCmpLogicalW(Paths.GetName(x),Paths.GetName(y));
}}

public sealed class FileInfoPathAscendingComparer:IComparer<FileInfo>{
internal static char[]Sep=new char[]{Ch.DS};
public int Compare(FileInfo x,FileInfo y){
	string[]xSegments=x.FullName.Split(Sep,Str.RemEmpty);
	string[]ySegments=y.FullName.Split(Sep,Str.RemEmpty);
	int i,c,len1=xSegments.Length,len2=ySegments.Length;
	if(len1==len2){
		for(i=0,c=xSegments.Length;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return 0;
	}
	else if(len1<len2){
		// All segments of the shorter path are compared here. So a\b against a\b\c matches fully
		// and returns -1, which puts a parent before its children.
		for(i=0,c=xSegments.Length;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return -1;
	}
	else{
		for(i=0,c=ySegments.Length;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return 1;
	}
}}

public sealed class DirPathAscendingComparer:IComparer<string>{
internal static char[]Sep=new char[]{Ch.DS};
public int Compare(string x,string y){
	string[]xSegments=x.Split(Sep,Str.RemEmpty);
	string[]ySegments=y.Split(Sep,Str.RemEmpty);
	int i,c,len1=xSegments.Length,len2=ySegments.Length;
	if(len1==len2){
		for(i=0,c=xSegments.Length;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return 0;
	}
	else if(len1<len2){
		// The shorter path sorts first only if every one of its segments matches. For example, a\b
		// comes before a\b\c, while a\c against a\b\d is decided by c against b.
		for(i=0,c=xSegments.Length;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return -1;
	}
	else{
		for(i=0,c=ySegments.Length;i<c;i++) if(xSegments[i]!=ySegments[i])return API.Compare.StrCmpLogicalW(xSegments[i],ySegments[i]);
		return 1;
	}
}}

// Date Asc / Desc
// Name Asc / Desc
// Size Asc / Desc
// Type Asc / Desc
public sealed class PictureDateAscendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	// A later Date sorts after an earlier one. Equal dates fall back to ascending name, so they
	// still get a fixed order.
	if(x.Date>y.Date)return 1;
	if(y.Date>x.Date)return -1;
	return API.Compare.StrCmpLogicalW(x.Name,y.Name);
}}

public sealed class PictureDateDescendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	// The signs are swapped and names are compared y before x, so the newest comes first and ties
	// go by descending name.
	if(x.Date>y.Date)return -1;
	if(y.Date>x.Date)return 1;
	return API.Compare.StrCmpLogicalW(y.Name,x.Name);
}}

public sealed class PictureDateTakenDescendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	// Newest Date comes first, and equal dates are ordered by descending name.
	if(x.Date>y.Date)return -1;
	if(x.Date<y.Date)return 1;
	return API.Compare.StrCmpLogicalW(y.Name,x.Name);
}}

public sealed class PictureNameAscendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	return API.Compare.StrCmpLogicalW(x.Name,y.Name);
}}

public sealed class PictureNameDescendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	return API.Compare.StrCmpLogicalW(y.Name,x.Name);
}}

public sealed class PictureSizeAscendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	// A larger Size sorts after a smaller one, and equal sizes go by ascending name.
	if(x.Size>y.Size)return 1;
	if(y.Size>x.Size)return -1;
	return API.Compare.StrCmpLogicalW(x.Name,y.Name);
}}

public sealed class PictureSizeDescendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	if(x.Size>y.Size)return -1;
	if(y.Size>x.Size)return 1;
	return API.Compare.StrCmpLogicalW(y.Name,x.Name);
}}

public sealed class PictureTypeAscendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	// Type is compared by string.Compare with the Str.Case comparison, and the name decides only
	// when that gives 0.
	var c=string.Compare(x.Type,y.Type,Str.Case);
	return c==0?API.Compare.StrCmpLogicalW(x.Name,y.Name):c;
}}

public sealed class PictureTypeDescendingComparer:IComparer<PictureInfo>{
public int Compare(PictureInfo x,PictureInfo y){
	// Types that differ only in case count as equal here and fall through to descending name
	// order.
	var c=string.Compare(y.Type,x.Type,StringComparison.OrdinalIgnoreCase);
	return c==0?API.Compare.StrCmpLogicalW(y.Name,x.Name):c;
}}
}

namespace PELRIMEX.Compare { using System.Collections.Generic;
using API;using System;using System.Collections;using System.IO;using System.Text;
/// <summary>
/// Each property builds a new comparer on every access, so no instance is shared between callers.
/// GridRowStrAsc is a method because it needs the column index.
/// </summary>
public static class Comparer{
public static StringAscendingComparer StrAsc{get{return new StringAscendingComparer();}}
public static StringDescendingComparer StrDesc{get{return new StringDescendingComparer();}}
public static FileDateModifiedAscendingComparer FileDateModifiedAsc{get{return new FileDateModifiedAscendingComparer();}}
public static FileDateModifiedDescendingComparer FileDateModifiedDesc{get{return new FileDateModifiedDescendingComparer();}}
public static FileDateModifiedUtcAscendingComparer FileDateModifiedUtcAsc{get{return new FileDateModifiedUtcAscendingComparer();}}
public static FileDateModifiedUtcDescendingComparer FileDateModifiedUtcDesc{get{return new FileDateModifiedUtcDescendingComparer();}}
public static FileNameAscendingComparer FileNameAsc{get{return new FileNameAscendingComparer();}}
public static FileNameDescendingComparer FileNameDesc{get{return new FileNameDescendingComparer();}}
public static FileInfoNameAscendingComparer FileInfoNameAsc{get{return new FileInfoNameAscendingComparer();}}
public static FileInfoNameDescendingComparer FileInfoNameDesc{get{return new FileInfoNameDescendingComparer();}}
public static FileInfoPathAscendingComparer FileInfoPathAsc{get{return new FileInfoPathAscendingComparer();}}
public static FilePathAscendingComparer FilePathAsc{get{return new FilePathAscendingComparer();}}
public static DirPathAscendingComparer DirPathAsc{get{return new DirPathAscendingComparer();}}
public static EncodingAscendingComparer EncodingAsc{get{return new EncodingAscendingComparer();}}
public static GridRowStringAscendingComparer GridRowStrAsc(int columnIndex){return new GridRowStringAscendingComparer(columnIndex);}
}

public sealed class StringAscendingComparer:IComparer<string>{
public int Compare(string x,string y){return API.Compare.StrCmpLogicalW(x,y);}}
public sealed class StringDescendingComparer:IComparer<string>{
public int Compare(string x,string y){return API.Compare.StrCmpLogicalW(y,x);}}
public sealed class EncodingAscendingComparer:IComparer<EncodingInfo>{
/// <summary>
/// DisplayName.CompareTo compares under the current culture, so the order can change with culture
/// settings.
/// </summary>
public int Compare(EncodingInfo x,EncodingInfo y) {return x.DisplayName.CompareTo(y.DisplayName);}}
}
